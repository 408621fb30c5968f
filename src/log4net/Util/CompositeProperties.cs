using System.Collections;
using log4net.Core;

namespace log4net.Util
{
    /// <summary>
    /// An abstract base class for PropertiesDictionary and ContextProperties.
    /// </summary>
    /// <remarks>
    /// Used for ThreadContextProperties, GlobalContextProperties and LogicalThreadContextProperites
    /// </remarks>
    public abstract class ContextPropertiesBase
    {
        /// <summary>
        /// Gets or sets the value of a property
        /// </summary>
        public abstract object this[string key] { get; set; }
    }

    /// <summary>
	/// Class used to store the properties configuration for a appender
	/// </summary>
	/// <remarks>
	/// <para>
	/// Class used to store the properties configuration for a appender
	/// </para>
	/// </remarks>
	public sealed class CompositeProperties
	{
		/// <summary>
		/// Cache built by Flatten. When it is null, lookups walk the nested list.
		/// </summary>
		private PropertiesDictionary m_flattenedProperties = null;
		private ArrayList m_nestedProperties = new ArrayList();

		internal CompositeProperties()
		{
		}

		/// <summary>
		/// Gets the value of a property
		/// </summary>
		/// <value>
		/// The value for the property with the specified key
		/// </value>
		/// <remarks>
		/// <para>
		/// Looks up the value for the <paramref name="key"/> specified.
		/// </para>
		/// </remarks>
		public object this[string key] 
		{ 
			get
			{
				if (m_flattenedProperties != null)
				{
					// With a cache present, lookups go only to the cache, so the cache must be
					// dropped whenever the nested list changes.
					return m_flattenedProperties[key];
				}
				
				// The first dictionary added that contains the key wins.
				foreach(ReadOnlyPropertiesDictionary currentProperties in m_nestedProperties)
				{
					if (currentProperties.Contains(key))
					{
						return currentProperties[key];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Add a Properties Dictionary to this composite collection
		/// </summary>
		/// <param name="properties">the properties to add</param>
		/// <remarks>
		/// <para>
		/// Properties dictionaries added first take precedence over dictionaries added
		/// later. Only when a property is not found in a dictionary added earlier 
		/// will the dictionaries added later be searched.
		/// </para>
		/// <para>
		/// Adding new dictionaries after a call to Flatten has been made will
		/// invalidate the cached flattened dictionary. Any subsequent lookups
		/// will require a search of all the nested dictionaries. It is recommended
		/// therefore that all Properties Dictionaries are added before any 
		/// dictionary lookup is made.
		/// </para>
		/// </remarks>
		public void Add(ReadOnlyPropertiesDictionary properties)
		{
			// Dropping the cache makes the next lookup or Flatten include the new dictionary.
			m_flattenedProperties = null;

			// Add the dictionary to the ordered list of Properties.
			m_nestedProperties.Add(properties);
		}

		/// <summary>
		/// Flatten this composite collection into a single properties dictionary
		/// </summary>
		/// <returns>the flattened dictionary</returns>
		/// <remarks>
		/// <para>
		/// Reduces the collection of ordered dictionaries to a single dictionary
		/// containing all the resolved properties.
		/// </para>
		/// </remarks>
		public PropertiesDictionary Flatten()
		{
			if (m_flattenedProperties == null)
			{
				m_flattenedProperties = new PropertiesDictionary();

				int nestedPropertiesCount = m_nestedProperties.Count;
				// Walks from the last added to the first, so earlier dictionaries overwrite later
				// ones and match lookup precedence. Example: A {x=1} added before B {x=2, y=3}
				// flattens to {x=1, y=3}.
				int i = nestedPropertiesCount - 1;
				while(i >= 0)
				{
					foreach(DictionaryEntry entry in (ReadOnlyPropertiesDictionary)m_nestedProperties[i])
					{
						m_flattenedProperties[(string)entry.Key] = entry.Value;
					}
					i--;
				}
			}

			// The cached dictionary itself is returned. Changes made to it show in later lookups
			// until the next Add.
			return m_flattenedProperties;
		}
	}
}
