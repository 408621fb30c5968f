/*
 * Writes a minimal shell link file by hand, with a header and a LinkInfo that holds only a local
 * base path, and checks that ShortcutHelper.GetShortcutTargetFile reads the target back and
 * returns "" for a link that does not exist.
 */
using System.IO;
using System.Text;
using Pririnia.Serap.Utils.FileSystem;
using Xunit;

namespace Installer.Tests
{
    public class ShortcutHelperTests
    {
        [Fact]
        public void GetShortcutTargetFile_ReturnsLinkTarget_OrEmptyWhenLinkIsMissing()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var link = Path.Combine(folder, "Cygnus.lnk");
            // The target is an ANSI string in the default encoding, ending in a NUL as the local
            // base path field requires.
            var target = Encoding.Default.GetBytes(@"C:\Program Files\Cygnus\Cygnus.exe" + "\0");
            using (var writer = new BinaryWriter(File.Create(link)))
            {
                // Shell link header (76 bytes) with LinkFlags = HasLinkInfo.
                writer.Write(0x4C);
                writer.Write(new byte[16]);
                // LinkFlags value 2 marks HasLinkInfo, so LinkInfo follows the header with no item
                // ID list before it.
                writer.Write(2);
                // 4 + 16 + 4 = 24 bytes are written so far; this pads the header to 0x4C = 76
                // bytes.
                writer.Write(new byte[0x4C - 24]);
                // LinkInfo: size, header size, flags = VolumeIDAndLocalBasePath, VolumeIDOffset,
                // LocalBasePathOffset, CommonNetworkRelativeLinkOffset, CommonPathSuffixOffset; then the strings.
                writer.Write(28 + target.Length + 1);
                // The LinkInfo header is 28 bytes, so the first string starts at offset 28.
                writer.Write(28);
                writer.Write(1);
                writer.Write(0);
                writer.Write(28);
                writer.Write(0);
                // The common path suffix starts right after the target and is only the single NUL
                // written last.
                writer.Write(28 + target.Length);
                writer.Write(target);
                writer.Write((byte)0);
            }

            Assert.Equal(@"C:\Program Files\Cygnus\Cygnus.exe", ShortcutHelper.GetShortcutTargetFile(link));
            // A missing file yields "" rather than an exception.
            Assert.Equal("", ShortcutHelper.GetShortcutTargetFile(Path.Combine(folder, "Missing.lnk")));
        }
    }
}
