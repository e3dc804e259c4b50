/*
 * Checks that Decryptor refuses a wrong password with an ArgumentException naming the password
 * parameter. The stream overload does so before it moves the stream, and the path overload does
 * the same for an existing file. The path overload reports a missing file with
 * FileNotFoundException.
 */
using System;
using System.IO;
using Quadeno.OxcDecryptor;
using Xunit;

namespace PluginTests
{
    public class T005_Decryptor
    {
        [Fact]
        public void WrongPasswordIsRefusedBeforeAnyDataIsRead()
        {
            var data = new MemoryStream(new byte[64]);
            var ex = Assert.Throws<ArgumentException>(() => Decryptor.Decrypt(data, "not the password"));
            Assert.Equal("password", ex.ParamName);
            // Position 0 means no bytes were consumed before the password was rejected.
            Assert.Equal(0, data.Position);

            string file = Path.Combine(TestSupport.TempDir(), "data.oxc");
            File.WriteAllBytes(file, new byte[64]);
            // An empty password is rejected in the same way through the path overload.
            Assert.Equal("password", Assert.Throws<ArgumentException>(() => Decryptor.Decrypt(file, "")).ParamName);
        }

        [Fact]
        public void MissingFileIsReportedByThePathOverload()
        {
            Assert.Throws<FileNotFoundException>(() => Decryptor.Decrypt(Path.Combine(TestSupport.TempDir(), "none.oxc"), "x"));
        }
    }
}
