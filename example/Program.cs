/*
 * Command-line front end that takes the command from the first argument, runs the matching
 * Cryptographer or SharedData call through Run, prints the returned string and exits with 0. Main
 * catches only MessageException, printing its FaultType and message and returning 1; any other
 * exception propagates out of Main.
 */
using System;
using MELDADEX.APP.Core;

namespace MELDADEX.APP.Example
{
    public static class Program
    {
        /// <summary>
        /// Bracketed KEY marks an optional third argument.
        /// </summary>
        private const string Usage = "usage: protect TEXT | unprotect CIPHERTEXT | encrypt TEXT [KEY] | decrypt CIPHERTEXT [KEY] | hash TEXT | compare TEXT HASH | version";

        public static int Main(string[] args)
        {
            try
            {
                Console.WriteLine(Run(args));
                return 0;
            }
            catch (MessageException ex)
            {
                Console.WriteLine("{0}: {1}", ex.FaultType, ex.Message);
                return 1;
            }
        }

        private static string Run(string[] args)
        {
            // Going through Arg means an empty argument list raises the usage ValidationException
            // rather than an index error.
            switch (Arg(args, 0))
            {
                case "protect":
                    return Cryptographer.Protect(Arg(args, 1));
                case "unprotect":
                    return Cryptographer.Unprotect(Arg(args, 1));
                case "encrypt":
                    // With three or more arguments args[2] is the key, so "encrypt hi k" calls
                    // Encrypt("hi", "k") and "encrypt hi" uses the one-argument overload; further
                    // arguments are ignored.
                    return args.Length > 2 ? Cryptographer.Encrypt(Arg(args, 1), args[2]) : Cryptographer.Encrypt(Arg(args, 1));
                case "decrypt":
                    return args.Length > 2 ? Cryptographer.Decrypt(Arg(args, 1), args[2]) : Cryptographer.Decrypt(Arg(args, 1));
                case "hash":
                    return Cryptographer.CreateHash(Arg(args, 1));
                case "compare":
                    // The bool prints as "True" or "False".
                    return Cryptographer.CompareHash(Arg(args, 1), Arg(args, 2)).ToString();
                case "version":
                    return SharedData.Version;
                default:
                    throw new ValidationException(Usage);
            }
        }

        /// <summary>
        /// Throws the usage ValidationException when the argument at index is absent; index is
        /// expected to be non-negative.
        /// </summary>
        private static string Arg(string[] args, int index)
        {
            if (index >= args.Length)
            {
                throw new ValidationException(Usage);
            }
            return args[index];
        }
    }
}
