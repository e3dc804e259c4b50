using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PluginTests
{
    static class TestSupport
    {
        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "plugintests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // モーダルダイアログが開いたら set を呼んで、その結果 (OK/Cancel) で閉じる
        public static void WhenDialogOpens(Func<Form, DialogResult> set)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal);
                if (f == null) return;
                timer.Stop();
                timer.Dispose();
                f.DialogResult = set(f);
            };
            timer.Start();
        }

        // 条件が満たされるまでメッセージを回して待つ
        public static bool WaitFor(Func<bool> done, int ms = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            return done();
        }
    }
}
