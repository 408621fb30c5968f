using System.IO;
using System;
using System.Collections.Generic;
using System.Management;
using System.Collections;
using System.Configuration;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;
using System.Security;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Installer.Executable;
using System.Xml.Serialization;
using System.ServiceModel.Activation;
using Installer.Settings;
using Pririnia.Central.Service.Client.ConfigurationServiceReference;
using System.Security.Principal;

namespace Pririnia.Central.Service.Client
{
    public interface ICentralServicesFactory
    {
        /// <summary>
        /// Název produktu
        /// </summary>
        string ProductName { get; }
        String GetClientWebservicesPath();
        IInstanceConfigurationFacade CreateInstanceConfiguration();
        IErrorReportingFacade CreateErrorReporting();
        IClientsideTimeMeasuringFacade CreateErrorClientsideTimeMeasuring();
        IInstanceUpdateFacade CreateInstanceUpdate();
        void ResetConfiguration();
        string GetCurrentCentralAddress();

        IList<String> GetBackupApplicationServers();
    }
}

namespace Installer.Settings
{
    /// <summary>
    /// Interface for basic install settings
    /// </summary>
    public interface IInstallSettings
    {
        /// <summary>
        /// Title and name of the soft.
        /// </summary>
        string ProductName { get; }

        /// <summary>
        /// Because of the way installers handle product name, this value should be for example "Ordinace - fiftyOne"
        /// ProductDisplayName should contain product name without the clutter, like "Ordinace" 
        /// Remember, that this the ProductDisplayName is the name under which the product is listed in
        /// the Control Panel add/remove programs.
        /// </summary>
        string ProductDisplayName { get; }

        /// <summary>
        /// Long name of the soft's instance.
        /// </summary>
        string InstanceName { get; }

        /// <summary>
        /// Short name of the instance
        /// </summary>
        string CompanyName { get; }

        /// <summary>
        /// Address of the configuration service
        /// </summary>
        string ConfigurationService { get; }

        /// <summary>
        /// Directory where the soft is installed by default.
        /// </summary>
        string DefaultInstallPath { get; }

        /// <summary>
        /// If the .net is not installed, installer will check wheater or not download and install it.
        /// </summary>
        bool CheckAndInstallNETVersion { get; }

        /// <summary>
        /// Full path to less lemented version of .net version which will be installed if 
        /// </summary>
        string NETDownloadPath { get; }

        /// <summary>
        /// .Net version that will be after installation available on the system
        /// </summary>
        string NETVersion { get; }

        /// <summary>
        /// If soft is running in debug mode
        /// </summary>
        bool IsRunningAsDebug { get; }

        /// <summary>
        /// Image showed during installation in the top of the installer dialog.
        /// </summary>
        Image WizardImage { get; }
        
        /// <summary>
        /// If there should be label showing the instance name in the initial form
        /// </summary>
        string InstanceLabelText { get; }

        /// <summary>
        /// If user can change the install path in the initial installation form.
        /// In the nonprofiting multi instance siplified installers, the user should not
        /// be allowed to change the installation path.
        /// </summary>
        bool UserCanChangeInstallPath { get; }

        /// <summary>
        /// Installation package is a package containg all files compressed that should
        /// be installed in the target directory.
        /// </summary>
        string InstallPackageName { get; }

        bool IsDesktopApplication { get; }
    }
}

namespace Installer.Executable
{
    public interface IInstallServices
    {
        /// <summary>
        /// Vrací obslužnou třídu, která implementuje logiku instalace
        /// </summary>
        /// <returns></returns>
        IInstallLogic GetInstallLogic();
        /// <summary>
        /// Vrací obslužnou třídu, která obsluhuje instalační balíček
        /// </summary>
        /// <returns></returns>
        IInstallPackageControler GetPackageController();

        /// <summary>
        /// Určuje, zda instance je či není nainstalována
        /// </summary>
        /// <remarks>Metoda se používá v serap instalátoru</remarks>
        bool InstanceInstalled();

        /// <summary>
        /// Vrací obslužnou třídu pro manipulaci s instalací a kontrolou .NETu
        /// Pokud produkt nevyžaduje .NET, může vrátit null
        /// </summary>
        INETInstaller GetNETInstaller();

        /// <summary>
        /// Pokud je true, olyní pokus o zjištění verze .NETu a instalace 
        /// Pokud je false, pak není nutné testovat a instalovat .NET, i kdyby byl k dispozici INETInstaller
        /// </summary>
        /// <returns></returns>
        bool ShouldCheckForNETVersion();
        bool IsProcessRunUnderAdministrator();
    }
    public interface IInstallLogic
    {
        /// <summary>
        /// Určuje, zda aplikace produktu běží.
        /// </summary>
        /// <remarks>Metoda se používá v serap instalátoru</remarks>
        bool IsApplicationRunning();

        /// <summary>
        /// Stáhne instalační balíček do lokálního adresáře a předá cílě instalátorům.
        /// dáme hlášení o aktuálních rozsazích.
        /// </summary>
        void DownloadInstallPackage(Action<long, long> progressCallback);
    }

    public interface INETInstaller
    {
        /// <summary>
        /// Zajistí instalaci .NETu.
        /// pokud uživatelský režim nemá právo instalace .NETu, pak vyvolá exception
        /// </summary>
        /// <exception cref="Exception"> pokud uživatelský režim nemá právo instalace .NETu, pak vyvolá exception </exception>
        void EnsureNETIsInstalled();

        /// <summary>
        /// Zjistí, zda je nainstalován .NET odpovídající verze (minimáílní) specifikované v app.conifg
        /// </summary>
        /// <returns></returns>
        bool IsNETInstalled();
    }

    public interface IInstallPackageControler
    {
        /// <summary>
        /// Zajistí, aby neběžel v systému jiný instalátor (jiné instance)
        /// </summary>
        void EnsureAnotherInstallIsNotRunning();

        /// <summary>
        /// Zajistí verzi instalačního baliku
        /// </summary>
        /// <returns></returns>
        int GetInstallPackageVersion();

        /// <summary>
        /// Zajistí instalaci instalačního balíčku do zadaného adresáře.
        /// Instalační balíček před instalací rozbaluje.
        /// </summary>
        /// <param name="installPath"></param>
        /// <returns></returns>
        string RunPackageInstallation(string installPath);
    }

    public interface IProgressReport
    {
        void Started();
        void Progress(Int64 bytesRead, Int64 totalBytes);
        void Finished();
    }
}

namespace Pririnia.WSUtils
{
    /// <summary>
    /// Seznam možností tagů, které se poské mohou ve webové službě a metodách filtrovat 
    /// nebo vrátit jako parametry z/do SOAP hlavičky.
    /// </summary>
    [Flags]
    public enum WsHeaderTag
    {
        /// <summary>
        /// Použito tagu pro nalezení bezparametrického konstruktru
        /// </summary>
        Nedefinovany = 0,
        /// <summary>
        ///     Nepřidávat automatické namespace, pokud něco vytvářím nově v dokumentu, standardně si
        ///     XmlDocument přidává „tuny“ prefixů, které sice nevadí, ale vadí to tam, kde je to jako
        ///     důležité naopak. Jde tedy o parametr pro vypnutí tohoto postupu.
        /// </summary>
        BezKonverzeNamespace = 1,
    }
}

namespace Pririnia.Central.Service.Client
{
    public interface IInstanceUpdateFacade
    {
        /// <summary>
        /// Vrací termín aktualizace instalace
        /// </summary>
        /// <returns>null, pokud aktualizace není definována</returns>
        TimeSpan? GetPlannedTime();
    }
}

namespace Pririnia.Central.Service.Client
{
    public interface IClientsideTimeMeasuringFacade
    {
        /// <summary>
        /// Zapíše nazměřené hodnoty do služby sběru.
        /// </summary>
        /// <param name="logs">Měření aplikace</param>
        void LogMeasuredTime(IList<ClientsideTimeLog> logs);
        void LogMeasuredSpeedTest(ClientsideSpeedTestLog log);
    }
}

namespace Pririnia.Central.Service.Client
{
    public interface IErrorReportingFacade
    {
        void ReportError(string application, string userName, Exception exception, string message = null);
        void ReportError(string application, string userName, string message);
    }
}

namespace Pririnia.Central.Service.Client
{
    public interface IInstanceConfigurationFacade
    {
        /// <summary>
        /// Zjistí název FTP service pro danou instanci.
        /// </summary>
        /// <returns></returns>
        string GetFileTransferServiceAddress();

        /// <summary>
        /// Získá cestu k nejnovější aktualizaci.
        /// </summary>
        string GetClientUpdateFilePath();
        string GetClientPatchFilePath(string clientVersion, String executableMd5Hash);


        string GetDistributionPackagePath();

        /// <summary>
        /// Test obsahu verze databáze podporuje daný klient
        /// </summary>
        /// <param name="version">Aktuální verze databáze</param>
        /// <returns></returns>
        bool CheckCorrectVersion(string version);

        /// <summary>
        /// Zjistí příznak, zda právě probíhá aktualizace
        /// </summary>
        /// <returns></returns>
        bool IsUpdating();

        /// <summary>
        /// Zjistí, zda je nainstalována instance předaného názvu
        /// 
        /// metoda je přesunuta sem z MSIInstaller.GetInstalledInstances
        /// je to z důvodu volání webservisu sem, protože nemám možnost přistupovat
        /// k webservise z MStvorky, protože generují ještě dynamické 
        /// proxy hlavičky a ty se po změně konfigurace nedostanou do launcher v cache. 
        /// to je snad vyřešeno v nejnovějších .NETech .NET 3.5 sp1 
        /// 
        /// </summary>
        bool IsInstalled();

        /// <summary>
        /// Zjistí, zda je aktivována instance ve službě konfigurace.
        /// </summary>
        /// <returns></returns>
        bool IsActive();


        bool IsTerminalUpdateEnabled();

        string GetCentralAddressForInstance();

        IList<String> GetBackupApplicationServers();

        IList<NovinkaProVerziFlat> GetNovinkyProVerze(String instanceName, Int32 majorVerzionFrom, Int32 minorVersionFrom, Int32 patchFrom);
    }
}

namespace Pririnia.Central.Service.Client.ClientsideTimeMeasuringService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ClientsideTimeMeasuringService.IClientsideTimeMeasuring")]
    public interface IClientsideTimeMeasuring
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientsideTimeMeasuring/Send", ReplyAction="http://tempuri.org/IClientsideTimeMeasuring/SendResponse")]
        void Send(Pririnia.Central.Service.Client.ClientsideTimeMeasuringService.ClientsideTimeReport[] reports);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientsideTimeMeasuring/SendSpeedTest", ReplyAction="http://tempuri.org/IClientsideTimeMeasuring/SendSpeedTestResponse")]
        void SendSpeedTest(Pririnia.Central.Service.Client.ClientsideTimeMeasuringService.ClientsideSpeedTestReport report);
    }
}

namespace Pririnia.Central.Service.Client.ConfigurationServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ConfigurationServiceReference.IConfiguration")]
    public interface IConfiguration
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfiguration/GetAplicationServerIPAddress", ReplyAction="http://tempuri.org/IConfiguration/GetAplicationServerIPAddressResponse")]
        string GetAplicationServerIPAddress(string instanceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfiguration/GetFileTransferServiceAddress", ReplyAction="http://tempuri.org/IConfiguration/GetFileTransferServiceAddressResponse")]
        string GetFileTransferServiceAddress();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfiguration/IsInstanceInstalled", ReplyAction="http://tempuri.org/IConfiguration/IsInstanceInstalledResponse")]
        bool IsInstanceInstalled(string instanceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfiguration/GetClientUpdateFilePath", ReplyAction="http://tempuri.org/IConfiguration/GetClientUpdateFilePathResponse")]
        string GetClientUpdateFilePath(string instanceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfiguration/GetClientPatchFilePath", ReplyAction="http://tempuri.org/IConfiguration/GetClientPatchFilePathResponse")]
        string GetClientPatchFilePath(string instanceName, string clientVersion, string executableMd5Hash);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfiguration/GetDistributionPackagePath", ReplyAction="http://tempuri.org/IConfiguration/GetDistributionPackagePathResponse")]
        string GetDistributionPackagePath(string instanceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfiguration/CheckCorrectVersion", ReplyAction="http://tempuri.org/IConfiguration/CheckCorrectVersionResponse")]
        bool CheckCorrectVersion(string instanceName, string version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfiguration/IsUpdating", ReplyAction="http://tempuri.org/IConfiguration/IsUpdatingResponse")]
        bool IsUpdating(string instanceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfiguration/IsInstanceActive", ReplyAction="http://tempuri.org/IConfiguration/IsInstanceActiveResponse")]
        bool IsInstanceActive(string instanceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfiguration/IsTerminalUpdateEnabled", ReplyAction="http://tempuri.org/IConfiguration/IsTerminalUpdateEnabledResponse")]
        bool IsTerminalUpdateEnabled(string instanceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfiguration/GetBackupApplicationServers", ReplyAction="http://tempuri.org/IConfiguration/GetBackupApplicationServersResponse")]
        string[] GetBackupApplicationServers();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfiguration/GetNovinkyProVerze", ReplyAction="http://tempuri.org/IConfiguration/GetNovinkyProVerzeResponse")]
        Pririnia.Central.Service.Client.ConfigurationServiceReference.NovinkaProVerziFlat[] GetNovinkyProVerze(string instanceName, int majorVerzionFrom, int minorVersionFrom, int patchFrom);
    }
}

namespace Pririnia.FileTransferService.FileTransferServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="FileTransferServiceReference.IFileTransferService")]
    public interface IFileTransferService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileTransferService/GetFileStream", ReplyAction="http://tempuri.org/IFileTransferService/GetFileStreamResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Pririnia.FileTransferService.Data.FileTransferFault), Action="http://tempuri.org/IFileTransferService/GetFileStreamFileTransferFaultFault", Name="FileTransferFault", Namespace="http://schemas.datacontract.org/2004/07/Pririnia.FileTransferService.Data")]
        System.IO.Stream GetFileStream(string ireSyncFilePath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileTransferService/GetFileSize", ReplyAction="http://tempuri.org/IFileTransferService/GetFileSizeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Pririnia.FileTransferService.Data.FileTransferFault), Action="http://tempuri.org/IFileTransferService/GetFileSizeFileTransferFaultFault", Name="FileTransferFault", Namespace="http://schemas.datacontract.org/2004/07/Pririnia.FileTransferService.Data" +
            "")]
        long GetFileSize(string ireSyncFilePath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileTransferService/GetIreSyncFileInfo", ReplyAction="http://tempuri.org/IFileTransferService/GetIreSyncFileInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Pririnia.FileTransferService.Data.FileTransferFault), Action="http://tempuri.org/IFileTransferService/GetIreSyncFileInfoFileTransferFaultFault", Name="FileTransferFault", Namespace="http://schemas.datacontract.org/2004/07/Pririnia.FileTransferService.Data" +
            "")]
        Pririnia.FileTransferService.Data.ServerFileInfo GetIreSyncFileInfo(string ireSyncFilePath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileTransferService/UploadFile", ReplyAction="http://tempuri.org/IFileTransferService/UploadFileResponse")]
        void UploadFile(System.IO.Stream file);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileTransferService/GetPartialFileHash", ReplyAction="http://tempuri.org/IFileTransferService/GetPartialFileHashResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Pririnia.FileTransferService.Data.FileTransferFault), Action="http://tempuri.org/IFileTransferService/GetPartialFileHashFileTransferFaultFault" +
            "", Name="FileTransferFault", Namespace="http://schemas.datacontract.org/2004/07/Pririnia.FileTransferService.Data")]
        string GetPartialFileHash(string ireSyncFilePath, int length);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileTransferService/GetFileChunk", ReplyAction="http://tempuri.org/IFileTransferService/GetFileChunkResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Pririnia.FileTransferService.Data.FileTransferFault), Action="http://tempuri.org/IFileTransferService/GetFileChunkFileTransferFaultFault", Name="FileTransferFault", Namespace="http://schemas.datacontract.org/2004/07/Pririnia.FileTransferService.Data")]
        Pririnia.FileTransferService.Data.FileChunkFlat GetFileChunk(string ireSyncFilePath, int offset, int chunkSize);
    }
}

namespace Pririnia.FileTransferService.Data {
    /// <summary>
    /// Výčet neočekávaných chyb při transferu souborů.
    /// </summary>
    public enum FileTransferFaultType {
        
        /// <summary>
        /// Pokus o stažení souboru, který neexistuje.
        /// </summary>
        FileNotFound,
        
        /// <summary>
        /// Při upload souboru došlo k některé z chyb zachycených v systému.
        /// </summary>
        FileUploadException,
        
        /// <summary>
        /// Při upload souboru byl zjištěn pokus o zapsání souboru, který již existuje.<br />
        /// Tento stav se může vyskytnout při souběhu dvou aktualizací klientů a serveru.
        /// </summary>
        FileAlreadyExistsException,
    }
}
namespace Pririnia.Serap.Utils {
    
    
    public enum TOKEN_ELEVATION_TYPE {
        
        TokenElevationTypeDefault = 1,
        
        TokenElevationTypeFull,
        
        TokenElevationTypeLimited,
    }
    
    public struct TOKEN_ELEVATION {
        public uint TokenIsElevated;
    }
}

namespace Microsoft.Web.Administration {

    public enum LoggingRolloverPeriod
    {
        Hourly = 4,
        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        MaxSize = 0,
    }

    public enum LogFormat
    {
        Iis = 0,
        Ncsa = 1,
        W3c = 2,
        Custom = 3,
    }

    public enum LoadBalancerCapabilities
    {
        TcpLevel = 1,
        HttpLevel = 2,
    }
    
    public enum ProcessorAction
    {
        NoAction = 0,
        KillW3wp = 1,
    }

    public enum ProcessModelIdentityType
    {
        LocalSystem = 0,
        LocalService = 1,
        NetworkService = 2,
        SpecificUser = 3,
        ApplicationPoolIdentity = 4,
    }

    public enum ManagedPipelineMode
    {
        Integrated = 0,
        Classic = 1,
    }

    public enum WorkerProcessState
    {
        Starting = 0,
        Running = 1,
        Stopping = 2,
        Unknown = 3,
    }
    
    public enum ObjectState
    {
        Starting = 0,
        Started = 1,
        Stopping = 2,
        Stopped = 3,
        Unknown = 4,
    }

    public enum OverrideMode
    {
        Unknown = 0,
        Inherit = 1,
        Allow = 2,
        Deny = 3,
    }
    
    public enum AuthenticationLogonMethod
    {
        Interactive = 0,
        Batch = 1,
        Network = 2,
        ClearText = 3,
    }
}

namespace ICSharpCode.SharpZipLib.Zip {
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public enum UseZip64 {
        Off = 0,
        On = 1,
        Dynamic = 2,
    }
    
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public enum TestOperation {
        Initialising = 0,
        EntryHeader = 1,
        EntryData = 2,
        EntryComplete = 3,
        MiscellaneousTests = 4,
        Complete = 5,
    }
    
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public enum TestStrategy {
        FindFirstError = 0,
        FindAllErrors = 1,
    }
    
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public delegate void ZipTestResultHandler(TestStatus status, string message);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public enum ZipEncryptionMethod {
        None = 0,
        ZipCrypto = 1,
        AES128 = 2,
        AES256 = 3,
    }
    
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IStaticDataSource {
        System.IO.Stream GetSource();
    }
    
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IDynamicDataSource {
        System.IO.Stream GetSource(ICSharpCode.SharpZipLib.Zip.ZipEntry entry, string name);
    }
    
    internal interface ITaggedDataFactory {
        ICSharpCode.SharpZipLib.Zip.ITaggedData Create(short tag, byte[] data, int offset, int count);
    }
    
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IArchiveStorage {
        ICSharpCode.SharpZipLib.Zip.FileUpdateMode UpdateMode { get; }
        System.IO.Stream GetTemporaryOutput();
        System.IO.Stream ConvertTemporaryToFinal();
        System.IO.Stream MakeTemporaryCopy(System.IO.Stream stream);
        System.IO.Stream OpenForDirectUpdate(System.IO.Stream stream);
        void Dispose();
    }
}

namespace ICSharpCode.SharpZipLib.Zip.Compression {
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public enum DeflateStrategy {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }
}

namespace Pririnia.Serap.Utils.CodeSign {
    public interface ICodeSignFacade {
        /// <summary>
        /// Podepíše soubor.
        /// </summary>
        /// <remarks>
        /// Pokud c-sign služba není dostupná, potom je vyvolána chyba Exception.
        /// </remarks>
        /// <param name="fileName">
        /// Relativní nebo absolutní cesta k souboru, který se podepíše.
        /// </param>
        void SignBinaryFile(string fileName);

        /// <summary>
        /// Podepíše soubor.
        /// </summary>
        /// <remarks>
        /// Pokud c-sign služba není dostupná, potom je vyvolána chyba Exception.
        /// </remarks>
        /// <param name="fileName">
        /// Relativní nebo absolutní cesta k souboru, který se podepíše.
        /// </param>
        bool TrySignBinaryFile(string fileName);

        /// <summary>
        /// Zjistí, zda lze soubor podepsat.
        /// </summary>
        /// <returns>
        /// true - lze podepsat, false - <c>c-sign</c> služba není dostupná.
        /// </returns>
        bool CanSignBinaryFile();
    }
}
namespace Pririnia.Serap.Utils.Patch {
    
    
    /// <summary>
    /// Obsahuje konstanty pro celou aplikaci "patch a update".
    /// </summary>
    public static class PatchBuilderConstants {
        
        /// <summary>
        /// Obsahuje názvy embedded resource.
        /// </summary>
        public static class EmbeddedResourceNames {
            
            /// <summary>
            /// Název embedded resource.
            /// </summary>
            public const string PatchData = NameSpacePrefix + "patch.zip";
            
            private const string NameSpacePrefix = "PririNia.Patch.";
        }
        
        /// <summary>
        /// Contains extension for patch constructions
        /// </summary>
        public static class FileExtensions {
            
            /// <summary>
            /// New file (ADDition).
            /// </summary>
            public const string Add = ".add";
            
            /// <summary>
            /// Differencial file.
            /// </summary>
            public const string Modify = ".dif";
            
            /// <summary>
            /// MD5 file
            /// </summary>
            public const string HashMD5 = ".md5";
            
            /// <summary>
            /// File will be deleted (DELete)
            /// </summary>
            public const string Delete = ".del";
            
            /// <summary>
            /// Changed file
            /// </summary>
            public const string Override = ".ovr";
        }
        public const string LoggerName = "PatchBuilder";
    }
}
namespace Microsoft.Web.Administration {

    
    /// <summary>
    /// The ShimGlobals class
    /// </summary>
    /// <remarks>
    /// This class is internal, this means that we can change all constants in this class.
    /// Keep in mind that the constants are equal to the constants in the file GlobalConstants.cs!
    /// </remarks>
    internal static class ShimGlobals {
        
        /// <summary>
        /// constant value for the WebObjects_Was_Not_Started exception
        /// </summary>
        public const int WebObjects_Was_Not_Started_ErrorCode = 100;
        
        /// <summary>
        /// constant value for the WebObjects_W3svc_Not_Started exception
        /// </summary>
        public const int WebObjects_W3svc_Not_Started_ErrorCode = 101;
        
        /// <summary>
        /// constant value for the WebObjects_Port_Already_Used exception
        /// </summary>
        public const int WebObjects_Port_Already_Used_ErrorCode = 102;
    }
}
