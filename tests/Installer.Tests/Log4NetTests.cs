/*
 * The alias l4n keeps the log4net package apart from the log4net types built from this program's
 * sources, which share namespace names. The tests check that contexts set through the source types
 * appear in the package's LoggingEvent properties, that CompositeProperties gives the first
 * dictionary added priority and rebuilds its flattened view after Add, that
 * CountingQuietTextWriter counts encoded bytes, and that ConverterInfo keeps the last property per
 * key.
 */
extern alias l4n;

using System.IO;
using System.Text;
using log4net;
using log4net.Util;
using Xunit;
using PackageEvent = l4n::log4net.Core.LoggingEvent;
using PropertiesDictionary = l4n::log4net.Util.PropertiesDictionary;

namespace Installer.Tests
{
    /// <summary>
    /// The log4net files in src work with the log4net package (job 17).
    /// </summary>
    public class Log4NetTests
    {
        [Fact]
        public void Contexts_ReachThePackagesLoggingEvents()
        {
            // Sets one property in each source-side context and an int on the package's thread
            // context, so each path into the event's properties is tested.
            GlobalContext.Properties["g"] = "global";
            LogicalThreadContext.Properties["l"] = "logical";
            MDC.Set("m", "mapped");
            l4n::log4net.ThreadContext.Properties["t"] = 5;
            try
            {
                var properties = NewEvent().GetProperties();
                Assert.Equal(("global", "logical", "mapped"), (properties["g"], properties["l"], properties["m"]));
                // The int set on the package's ThreadContext comes back through MDC as the string
                // "5".
                Assert.Equal("5", MDC.Get("t"));

                MDC.Remove("m");
                // A new event after the removal must not carry "m", so events do not keep a stale
                // copy of the mapped context.
                Assert.Null(NewEvent().GetProperties()["m"]);
            }
            finally
            {
                // The contexts are process- or thread-wide, so they are cleared in finally even
                // when an assertion fails.
                GlobalContext.Properties.Remove("g");
                LogicalThreadContext.Properties.Remove("l");
                MDC.Clear();
            }
        }

        [Fact]
        public void CompositeProperties_EarlierDictionariesWin_AndAddDropsTheFlattenedCache()
        {
            var composite = new CompositeProperties();
            composite.Add(new PropertiesDictionary { ["x"] = 1 });
            composite.Add(new PropertiesDictionary { ["x"] = 2, ["y"] = 3 });

            // Both dictionaries hold "x", and the first one added answers 1, not 2.
            Assert.Equal(1, composite["x"]);
            var flat = composite.Flatten();
            Assert.Equal((1, 3), (flat["x"], flat["y"]));

            // "z" arrives after Flatten already ran; it must still show up, so Add has to discard
            // the earlier flattened result.
            composite.Add(new PropertiesDictionary { ["z"] = 4 });
            Assert.Equal(4, composite.Flatten()["z"]);
        }

        [Fact]
        public void CountingQuietTextWriter_CountsTheEncodedBytesWritten()
        {
            var target = new StreamWriter(new MemoryStream(), new UTF8Encoding(false));
            var writer = new CountingQuietTextWriter(target, new l4n::log4net.Util.OnlyOnceErrorHandler());

            writer.Write('é');
            writer.Write("ab");
            writer.Write(new[] { 'x', 'y', 'z' }, 1, 2);
            writer.Write("");
            writer.Write((string)null);

            // UTF-8 without a BOM: 'é' is 2 bytes, "ab" 2, chars 1 and 2 of the array ("yz") 2,
            // and the empty and null strings add 0, giving 6.
            Assert.Equal(6, writer.Count);
        }

        [Fact]
        public void ConverterInfo_LaterPropertyReplacesTheEarlier()
        {
            var info = new ConverterInfo();

            info.AddProperty(new l4n::log4net.Util.PropertyEntry { Key = "k", Value = 1 });
            info.AddProperty(new l4n::log4net.Util.PropertyEntry { Key = "k", Value = 2 });

            Assert.Equal(2, info.Properties["k"]);
        }

        private static PackageEvent NewEvent() =>
            new PackageEvent(typeof(Log4NetTests), null, "test", l4n::log4net.Core.Level.Info, "message", null);
    }
}
