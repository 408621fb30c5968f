/*
 * Checks a user-entered installation path before installing and turns each failure into a
 * MessageException. The public ValidatePath normalises the path, then checks characters and
 * length, then the drive, and last whether the folder can be created and written to.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Installer.Executable
{
   public class WizardModel
   {
      private const String BadPath = "Neplatná cesta pro instalaci!";

      public String InstallationPath { get; set; }
      public Boolean CanEditInstallationPath { get; set; }
      public String DefaultProductInstallationPath { get; set; }
      public Image ProductImage { get; set; }
      public Icon ProductIcon { get; set; }

      public void ValidatePath()
      {
         if (String.IsNullOrEmpty(InstallationPath))
            throw new MessageException("Cesta musí být zadána!");

         var path = InstallationPath.Trim();

         // The trailing separator ensures the last folder is also visited as a prefix by
         // TryCreateDirectory.
         path += path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? String.Empty : Path.DirectorySeparatorChar.ToString();

         // Runs first, so later checks only see paths that Path accepts.
         ValidatePath(path);
         ValidateDriveLetter(path);
         ValidateAccessRights(path);
      }

      private void ValidateAccessRights(String path)
      {
         if (!TryCreateDirectory(path))
            throw new MessageException(BadPath);
      }

      /// <summary>
      /// Recursively walks each prefix ending in a separator, creating missing folders, and tests
      /// writing at the full path. Each finally deletes only folders this call created, deepest
      /// first as the recursion unwinds: for "C:\A\B\" it creates A and B, tests B, then removes B
      /// and A.
      /// </summary>
      private Boolean TryCreateDirectory(String path, Int32 index = 0)
      {         
         index = path.IndexOf(Path.DirectorySeparatorChar, index);

         if (index == -1)
         {
            return CanWriteToDirectory(path);
         }

         var subPath = path.Substring(0, index + 1);

         var directoryExists = Directory.Exists(subPath);

         try
         {
            if (!directoryExists)
            {
               Directory.CreateDirectory(subPath);
            }            

            return TryCreateDirectory(path, index + 1);
         }
         catch
         {
            // Any failure, including IO errors from CanWriteToDirectory, yields false.
            return false;
         }
         finally
         {
            if(Directory.Exists(subPath) && !directoryExists)
            {
               try
               {
				   Directory.Delete(subPath);
               }
			   catch
               {
               }
            }
         }
      }

      private Boolean CanWriteToDirectory(String path)
      {
         try
         {
            var filePath = Path.Combine(path, Guid.NewGuid() + ".tmp");

            // DeleteOnClose removes the probe file when the stream is disposed.
            using (new FileStream(filePath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 512, FileOptions.DeleteOnClose))
            { }

            return true;
         }
         catch (UnauthorizedAccessException)
         {  // No access rights
            return false;
         }
      }

      private void ValidateDriveLetter(String path)
      {
         var isValid = Path.IsPathRooted(path) || !path.StartsWith(@"\\");

         if (isValid)
         {  // Check that the drive exists
            string pathRoot = Path.GetPathRoot(path);
            // Rejects a bare root such as "D:\" and any root not among the logical drives; the
            // comparison ignores case, so "c:\" matches "C:\".
            isValid = !(path.Equals(pathRoot)) && Directory.GetLogicalDrives().Contains(pathRoot, StringComparer.InvariantCultureIgnoreCase);
         }         

		 if (!isValid)
            throw new MessageException(BadPath);
      }

      private void ValidatePath(String path)
      {
         try
         {
            // Called only for the exceptions it throws on bad characters or excessive length.
            String directoryName = Path.GetDirectoryName(path);
         }
         catch (ArgumentException)
         {
            throw new MessageException(String.Format("Cesta \"{0}\" obsahuje neplatné znaky!", InstallationPath));
         }
         catch (PathTooLongException)
         {
            throw new MessageException("Zadaná cesta je příliš dlouhá!");
         }
      }
   }
}
