// Example: DecryptExample FILE PASSWORD [OUTFILE] decrypts FILE and writes the plain bytes to
// OUTFILE, or to standard output without one.
using System;
using System.IO;
using Quadeno.OxcDecryptor;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: DecryptExample FILE PASSWORD [OUTFILE]");
            return 2;
        }
        try
        {
            using (Stream plain = Decryptor.Decrypt(args[0], args[1]))
            using (Stream output = args.Length > 2 ? File.Create(args[2]) : Console.OpenStandardOutput())
            {
                plain.CopyTo(output);
            }
            return 0;
        }
        catch (Exception ex) when (ex is ArgumentException || ex is IOException || ex is System.Security.Cryptography.CryptographicException)
        {
            Console.Error.WriteLine(ex.Message);
            return 1;
        }
    }
}
