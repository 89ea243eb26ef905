/*
 * Declares file-system operations as instance members behind one interface. It covers existence
 * and attribute checks, reading and writing whole files as text, bytes or lines, appending,
 * copying, moving, deleting, last-write timestamps and opening a stream, along with path helpers
 * for combining segments and extracting file names.
 */
using System.Collections.Generic;
using System.IO;

namespace Obrolia.Tools.Utils.Interfaces.Wrappers
{
    public interface IFileWrapper
    {
        string GetFileName(string path);
        FileAttributes GetAttributes(string path);
        bool Exists(string path);

        string ReadAllText(string path);
        void WriteAllText(string path, string contents);

        byte[] ReadAllBytes(string path);
        void WriteAllBytes(string path, byte[] bytes);

        void AppendAllText(string path, string contents);
        void Delete(string path);

        void Move(string sourceFileName, string destFileName);
        /// <summary>
        /// overwrite defaults to false when a caller omits it.
        /// </summary>
        void Copy(string sourceFileName, string destFileName, bool overwrite = false);

        IEnumerable<string> ReadAllLines(string path);
        void WriteAllLines(string path, IEnumerable<string> contents);

        System.DateTime GetLastWriteTime(string path);
        void SetLastWriteTime(string path, System.DateTime lastWriteTime);

        Stream OpenFileStream(string path, FileMode mode, FileAccess access);

        void CreateEmptyFile(string path);
        /// <summary>
        /// Takes any number of path segments through params.
        /// </summary>
        string Combine(params string[] paths);
        string GetFileNameWithoutExtension(string path);
    }
}
