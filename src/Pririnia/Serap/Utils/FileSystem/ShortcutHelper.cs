/*
 * Finds the target path of a Windows shortcut through the Shell automation COM object.
 * CreateShellComInterop chooses how that object is created, and GetShortcutTargetFile uses it to
 * open the shortcut's folder, find the item and read its link path.
 */
using System;
using System.IO;

namespace Pririnia.Serap.Utils.FileSystem
{
    public static class ShortcutHelper
    {
        public static Shell32.IShellDispatch4 CreateShellComInterop()
        {
            OperatingSystem os = Environment.OSVersion;
            // Only NT version 5.1 exactly takes this branch, which creates the object late-bound
            // from its ProgID; any other version, such as 5.2 or 6.0, uses the ShellClass
            // constructor.
            if (os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor == 1)
            {
                Type shellType = Type.GetTypeFromProgID("Shell.Application");
                return (Shell32.IShellDispatch4) Activator.CreateInstance(shellType);
            }
            else
            {
                return new Shell32.ShellClass();
            }
        }

        public static string GetShortcutTargetFile(string shortcutFilename)
        {
            string fullPath = string.Empty;

            // The shell looks up a folder first and then an item inside it, so the path is split
            // into a directory and a file name.
            string pathOnly = Path.GetDirectoryName(shortcutFilename);
            string filenameOnly = Path.GetFileName(shortcutFilename);

            Shell32.IShellDispatch4 shell = CreateShellComInterop();

            Shell32.Folder folder = shell.NameSpace(pathOnly);
            Shell32.FolderItem folderItem = folder?.ParseName(filenameOnly);
            // When the shell finds no folder or ParseName no item, the method returns an empty
            // string and does not throw.
            if (folderItem != null)
            {
                Shell32.ShellLinkObject link = (Shell32.ShellLinkObject)folderItem.GetLink;
                fullPath = link.Path;
            }
            return fullPath;
        }
    }
}
