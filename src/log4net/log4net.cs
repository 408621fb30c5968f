extern alias l4n;

namespace log4net
{
	#region Imports

	using System;
	using System.Collections;

	using log4net.Util;
	using log4net.Repository;
	using log4net.Appender;
	using log4net.Layout;
	using log4net.Plugin;
	
	#endregion

	#region Global Context

    /// <summary>
	/// The log4net Global Context.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The global context has the same lifetime as the appdomain, and is
	///  shared amongst all threads in this appdomain.
	/// </para>
	/// <para>
	/// You can use the Global.Properties collection to store information. This
	/// information is then available to all. The global context has
	/// the same life time as the AppDomain.
	/// </para>
	/// <para>
	/// All properties are exposed to the log4net system through the
	/// <see cref="GlobalContext"/> class.
	/// </para>
	/// </remarks>
	public sealed class GlobalContext
	{
		#region Private Constructors

		// Private constructor to prevent instances. Only statics should be exposed.
		private GlobalContext() 
		{
			// NOP
		}

		#endregion
            
		#region Static Constructor

		/// <summary>
		/// Static constructor.  Set default properties here.
		/// </summary>
		static GlobalContext() 
		{
			// Static field initializers run before this body, wherever they appear in the class,
			// so s_properties already holds the package's global properties here. The host name is
			// set once, on first use of the class.
			s_properties["log4net:HostName"] = SystemInfo.HostName;
		}
		#endregion

		#region Static Properties

		/// <summary>
		/// The global properties object.
		/// </summary>
		/// <remarks>
		/// Global properties are static and available to all object for the
		/// lifetime of the appdomain.
		/// </remarks>
		public static GlobalContextProperties Properties 
		{
			// The same instance serves the whole AppDomain, so every thread reads and writes this
			// one collection.
			get { return s_properties; }
		}

		#endregion Static Properties

		#region Member Variables

		/// <summary>
		/// The log4net package's own global properties, so that its logging sees what is set here.
		/// </summary>
		private static readonly GlobalContextProperties s_properties = l4n::log4net.GlobalContext.Properties;

		#endregion Member Variables
	}
	#endregion
}

namespace log4net
{
    using log4net.Util;

    #region Logical Thread Context
    /// <summary>
    /// The LogicalThreadContext properties override the <see cref="ThreadContextProperties">ThreadContext</see> and <see cref="GlobalContext">GlobalContext</see> 
    /// properties with the same name.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The Logical Thread Context has the same lifetime as a Logical Thread <see cref="System.Threading.ExecutionContext"/>, and flows with
    /// <see cref="System.Threading.ExecutionContext.Run(System.Threading.ExecutionContext,System.Threading.ContextCallback,object)"/>.
    /// </para>
    /// <para>
    /// The Logical Thread Context properties override the <see cref="ThreadContextProperties">ThreadContext</see> and <see cref="GlobalContext">GlobalContext</see> 
    /// properties with the same name.
    /// </para>
    /// <para>
    /// All properties are exposed to the log4net system through the
    /// <see cref="LogicalThreadContext"/> class.
    /// </para>
    /// </remarks>
    public sealed class LogicalThreadContext
    {
        /// <summary>
        /// The log4net package's own logical thread properties and stacks, so that its logging sees
        /// what is set here.
        /// </summary>
        private static readonly LogicalThreadContextProperties s_properties = l4n::log4net.LogicalThreadContext.Properties;
        private static readonly LogicalThreadContextStacks s_stacks = l4n::log4net.LogicalThreadContext.Stacks;

        private LogicalThreadContext() { }

        /// <summary>
        /// Gets the thread properties map.
        /// </summary>
        /// <value>
        /// The thread properties map.
        /// </value>
        /// <remarks>
        /// The <see cref="Properties"/> can hold interpreter particular values, 
        /// like user ID background colors of the thread and etc.
        /// </remarks>
        public static LogicalThreadContextProperties Properties => s_properties;

        /// <summary>
        /// Gets the thread stacks.
        /// </summary>
        /// <value>
        /// The thread stacks.
        /// </value>
        public static LogicalThreadContextStacks Stacks => s_stacks;
    }
    #endregion
}

namespace log4net
{
    using log4net.Util;

    /// <summary>
	/// Implementation of Mapped Diagnostic Contexts.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The MDC class is similar to the <see cref="NDC"/> class except that it is
	/// based on a map instead of a stack.
	/// </para>
	/// <para>
	/// MDC provides <i>Mapped Diagnostic Contexts</i>, a thread-based map 
	/// that can be used to differentiate the output from different user sessions. 
     /// The MDC is managed on a per thread basis.
	/// </para>
	/// </remarks>
	public sealed class MDC
	{
        /// <summary>
		/// Private Constructor. 
		/// </summary>
		MDC()
		{
		}

		#region Static Methods

		/// <summary>
		/// Gets the context value identified by the <paramref name="key" /> parameter.
		/// </summary>
		/// <param name="key">The key to lookup in the MDC.</param>
		/// <returns>The string value held for the key, or a null reference (Nothing in Visual Basic) if no corresponding value is found.</returns>
		/// <remarks>
		/// <para>
		/// Gets the context value identified by the <paramref name="key" /> parameter.
		/// </para>
		/// </remarks>
        public static string Get(string key) 
		{
            // Reads the current thread's ThreadContext properties, so MDC and ThreadContext share
            // one map. A value set through either is visible to both.
            object obj = ThreadContext.Properties[key];
            // A missing key gives null. A non-string value set through ThreadContext comes back as
            // its ToString.
            if (obj == null) return null;
            return obj.ToString();
		}

		/// <summary>
		/// Add an entry to this MDC 
		/// </summary>
		/// <param name="key">The key to store the value under.</param>
		/// <param name="value">The value to store.</param>
		/// <remarks>
		/// <para>
		/// Puts a context value (the <paramref name="value" /> parameter) as identified 
		/// with the <paramref name="key" /> parameter into the current thread's 
		/// context map.
		/// </para>
		/// </remarks>
		public static void Set(string key, string value) 
		{
            // Replaces any existing value for the key, including one set through
            // ThreadContext.Properties.
            ThreadContext.Properties[key] =  value;
		}

		/// <summary>
		/// Removes the key value mapping for this key
		/// </summary>
		/// <param name="key">The key to remove.</param>
		/// <remarks>
		/// <para>
		/// Remove the specified entery from this MDC
		/// </para>
		/// </remarks>
		public static void Remove(string key) 
		{
            // Only the current thread's entry is removed, and other threads keep theirs.
            ThreadContext.Properties.Remove(key);
		}

		/// <summary>
		/// Clear all entries from the MDC 
		/// </summary>
		public static void Clear() 
		{
            // Empties the whole thread property bag, including entries that were not set through
            // MDC.
            ThreadContext.Properties.Clear();
		}

		#endregion Static Methods
	}
}

namespace log4net
{
    using log4net.Util;

    #region ThreadContext

    /// <summary>
    /// The log4net thread context. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// The <c>ThreadContext</c> provides a location for thread specific debugging 
    /// information to be stored.
    /// The <c>ThreadContext</c> properties override any <see cref="GlobalContext"/>
    /// properties with the same name.
    /// </para>
    /// <para>
    /// The thread context has the same lifetime as a thread. Therefore, it is a good
    /// place to store context specific to the current thread.
    /// For example a web app could use the thread context to store information about the 
    /// current user, storing their name as a property in this context may allow you to 
    /// distinguish log messages for individual users. Each request is typically handled 
    /// by a single thread, and so the lifetime of that thread is the same as the lifetime
    /// of the request from a users perspective.
    /// </para>
    /// <para>
    /// All properties are exposed to the log4net system through the
    /// <see cref="ThreadContext"/> class.
    /// </para>
    /// </remarks>
    public sealed class ThreadContext
    {
        /// <summary>
        /// The log4net package's own thread properties and stacks, so that its logging sees what is
        /// set here.
        /// </summary>
        private static readonly ThreadContextProperties s_properties = l4n::log4net.ThreadContext.Properties;
        private static readonly ThreadContextStacks s_stacks = l4n::log4net.ThreadContext.Stacks;

        private ThreadContext() { }

        /// <summary>
        /// The thread properties map.
        /// </summary>
        /// <value>
        /// The thread properties map.
        /// </value>
        /// <remarks>
		/// <para>
        /// The <c>Properties</c> can hold interpreter particular values, 
        /// like user ID background colors of the thread and etc.
		/// </para>
		/// <para>
		/// Unlike the <see cref="log4net.GlobalContext.Properties"/> and <see cref="log4net.LogicalThreadContext.Properties"/> 
		/// collections, there is only one thread context property bag per thread. This property bag is 
		/// shared between all appenders.
		/// </para>
        /// </remarks>
        public static ThreadContextProperties Properties => s_properties;

        /// <summary>
        /// The thread stacks.
        /// </summary>
        /// <value>
        /// Stack map for the current thread
        /// </value>
        public static ThreadContextStacks Stacks => s_stacks;
    }
    #endregion
}
