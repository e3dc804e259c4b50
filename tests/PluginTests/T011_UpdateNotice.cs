extern alias P011;
using System.Collections.Generic;
using Xunit;
using UpdatePlugin = P011::YNC_NeoPlugin.PluginFunction;

namespace PluginTests
{
    public class T011_UpdateNotice
    {
        [Fact]
        public void TranslationHooksHandTheFourTextsBack()
        {
            var pf = new UpdatePlugin();
            var msg = new Dictionary<string, object> { ["LanguageNative"] = "ja" };
            for (int i = 1; i <= 4; i++) { msg["Text" + i] = "text" + i; msg["Language" + i] = "en"; }
            foreach (var result in new[] { pf.PreTranslation(msg), pf.PostTranslation(msg) })
                for (int i = 1; i <= 4; i++) Assert.Equal("text" + i, result["Text" + i]);
        }
    }
}
