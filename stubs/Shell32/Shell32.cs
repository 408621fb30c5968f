// Stand-in for the Windows shell's COM interop assembly (Shell32): there is no COM here, so a shortcut's
// target is read from the .lnk file itself (Shell Link binary format, MS-SHLLINK).
using System;
using System.IO;
using System.Text;

namespace Shell32
{
    /// <summary>
    /// The shell object.
    /// </summary>
    public interface IShellDispatch4
    {
        /// <summary>
        /// The folder <paramref name="dir"/>.
        /// </summary>
        Folder NameSpace(object dir);
    }

    /// <summary>
    /// The shell object.
    /// </summary>
    public class ShellClass : IShellDispatch4
    {
        public Folder NameSpace(object dir) => new Folder((string)dir);
    }

    /// <summary>
    /// A folder of the file system.
    /// </summary>
    public class Folder
    {
        private readonly string _path;

        public Folder(string path) => _path = path;

        /// <summary>
        /// The item <paramref name="name"/> of the folder, or null when there is no such file.
        /// </summary>
        public FolderItem ParseName(string name)
        {
            var path = Path.Combine(_path, name);
            return File.Exists(path) ? new FolderItem(path) : null;
        }
    }

    /// <summary>
    /// A file in a folder.
    /// </summary>
    public class FolderItem
    {
        private readonly string _path;

        public FolderItem(string path) => _path = path;

        /// <summary>
        /// The shortcut this file holds.
        /// </summary>
        public object GetLink => new ShellLinkObject { Path = ReadTarget(File.ReadAllBytes(_path)) };

        private static string ReadTarget(byte[] lnk)
        {
            var flags = BitConverter.ToInt32(lnk, 20);
            var offset = 0x4C;
            if ((flags & 1) != 0) // HasLinkTargetIDList
                offset += 2 + BitConverter.ToUInt16(lnk, offset);
            if ((flags & 2) == 0) // HasLinkInfo
                return string.Empty;

            int Field(int index) => BitConverter.ToInt32(lnk, offset + 4 * index);
            if ((Field(2) & 1) == 0) // VolumeIDAndLocalBasePath
                return string.Empty;

            // LinkInfoHeaderSize >= 0x24 carries LocalBasePathOffsetUnicode and CommonPathSuffixOffsetUnicode.
            if (Field(1) >= 0x24 && Field(7) != 0)
                return ReadString(lnk, offset + Field(7), Encoding.Unicode) + ReadString(lnk, offset + Field(8), Encoding.Unicode);
            return ReadString(lnk, offset + Field(4), Encoding.Default) + ReadString(lnk, offset + Field(6), Encoding.Default);
        }

        private static string ReadString(byte[] data, int start, Encoding encoding)
        {
            var width = encoding == Encoding.Unicode ? 2 : 1;
            var end = start;
            while (data[end] != 0 || width == 2 && data[end + 1] != 0)
                end += width;
            return encoding.GetString(data, start, end - start);
        }
    }

    /// <summary>
    /// A shortcut.
    /// </summary>
    public class ShellLinkObject
    {
        /// <summary>
        /// The target of the shortcut.
        /// </summary>
        public string Path { get; set; }
    }
}
