using log4net.Core;

namespace log4net.Util
{
    /// <summary>
    /// Class used to represent a type converter
    /// </summary>
    public sealed class ConverterInfo
    {
        private string m_name;
        private System.Type m_type;
        /// <summary>
        /// Created once and never replaced. Properties hands out this same instance, so callers can
        /// change it directly.
        /// </summary>
        private readonly PropertiesDictionary properties = new PropertiesDictionary();

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <remarks>
        /// <para>
        /// Default constructor
        /// </para>
        /// </remarks>
        public ConverterInfo()
        {
        }

        /// <summary>
        /// The name of the type conversion performed
        /// </summary>
        /// <value>
        /// The name of the type conversion performed
        /// </value>
        /// <remarks>
        /// <para>
        /// The name of the type conversion performed
        /// </para>
        /// </remarks>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// The type of the converter
        /// </summary>
        /// <value>
        /// The type of the converter
        /// </value>
        /// <remarks>
        /// <para>
        /// The type of the converter
        /// </para>
        /// </remarks>
        public System.Type Type
        {
            get { return m_type; }
            // Not checked, so any type, or null, can be stored.
            set { m_type = value; }
        }

        /// <summary>
        /// Add a property to the converter
        /// </summary>
        /// <remarks>
        /// <para>
        /// Adds a property to the converter
        /// </para>
        /// </remarks>
        /// <param name="entry">the property to set</param>
        public void AddProperty(PropertyEntry entry)
        {
            // A later entry with the same key replaces the earlier value.
            properties[entry.Key] = entry.Value;
        }

        /// <summary>
        /// The properties for this converter
        /// </summary>
        /// <value>
        /// The properties for this converter
        /// </value>
        /// <remarks>
        /// <para>
        /// The properties for this converter
        /// </para>
        /// </remarks>
        public PropertiesDictionary Properties
        {
            get { return properties; }
        }
    }
}
