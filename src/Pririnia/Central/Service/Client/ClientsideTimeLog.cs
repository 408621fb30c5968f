using System.Runtime.Serialization;

namespace Pririnia.Central.Service.Client
{
    /// <summary>
    /// Jedno měření času v klientské aplikaci.
    /// </summary>
    [DataContract]
    public class ClientsideTimeLog
    {
    }

    /// <summary>
    /// Výsledek testu rychlosti klientské aplikace.
    /// </summary>
    [DataContract]
    public class ClientsideSpeedTestLog
    {
    }
}
