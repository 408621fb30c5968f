/*
 * Treats .NET 4.0 as installed when any version reported by NetFrameworkVersion has GlobalVersion
 * exactly "v4.0"; the download and install steps come from the base class.
 */
using System;
using System.Linq;
using Installer.Executable.Utilities;

namespace Installer.Executable
{
    public class NET40Installer : NETInstallerBase
    {
        public NET40Installer(Uri downloadUri, IProgressReport downloadReport)
            : base(downloadUri, downloadReport)
        {
        }

        public override bool IsNETInstalled()
        {
            var versions = NetFrameworkVersion.FrameworkVersions();
            return versions.Any(v => v.GlobalVersion == "v4.0");
        }
        public override string FrameworkVersionDisplayValue => "4";
    }
}
