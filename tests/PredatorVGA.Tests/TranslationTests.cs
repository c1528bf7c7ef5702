/*
 * Tests TranslationSource: its indexer looks up full resource key names in registered resource
 * managers, and setting its CurrentCulture also updates Strings.Culture and the thread's UI
 * culture and raises PropertyChanged.
 */
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using Xunit;
using ZentaTia.i18n;

namespace PredatorVGA.Tests
{
    public class TranslationTests
    {
        [Fact]
        public void IndexerFindsARegisteredKeyAndFallsBackToTheKeyItself()
        {
            // A key is the registered manager's base name plus a resource name; an unknown
            // resource and an unregistered prefix both give back the key unchanged.
            TranslationSource.Instance.AddResourceManager(Strings.ResourceManager);

            Assert.Equal("GPU 使用率", TranslationSource.Instance["ZentaTia.i18n.Strings.MONITORING_GPUUSAGE"]);
            Assert.Equal("ZentaTia.i18n.Strings.NO_SUCH_KEY", TranslationSource.Instance["ZentaTia.i18n.Strings.NO_SUCH_KEY"]);
            Assert.Equal("Unregistered.Strings.MONITORING_GPUUSAGE", TranslationSource.Instance["Unregistered.Strings.MONITORING_GPUUSAGE"]);
        }

        [Fact]
        public void ACultureChangeReachesStringsLookupsAndTheThreadAndNotifies()
        {
            CultureInfo before = TranslationSource.Instance.CurrentCulture;
            CultureInfo uiBefore = Thread.CurrentThread.CurrentUICulture;
            CultureInfo german = new CultureInfo("de-DE");
            string changed = null;
            PropertyChangedEventHandler handler = (s, e) => changed = e.PropertyName;
            TranslationSource.Instance.PropertyChanged += handler;
            try
            {
                TranslationSource.Instance.CurrentCulture = german;

                Assert.Same(german, Strings.Culture);
                Assert.Same(german, Thread.CurrentThread.CurrentUICulture);
                // An empty property name is the INotifyPropertyChanged convention for "all
                // properties changed", so every indexer binding refreshes.
                Assert.Equal(string.Empty, changed);
                Assert.Equal("主頁", Strings.TAB_HOME);
            }
            finally
            {
                // Unhooked and reset in finally because TranslationSource.Instance is shared by
                // all tests.
                TranslationSource.Instance.PropertyChanged -= handler;
                TranslationSource.Instance.CurrentCulture = before;
                Thread.CurrentThread.CurrentCulture = uiBefore;
                Thread.CurrentThread.CurrentUICulture = uiBefore;
            }
        }
    }
}
