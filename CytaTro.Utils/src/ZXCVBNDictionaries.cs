/*
 * Supplies six text resources embedded in the library, each read once and cached in a static
 * field. It also provides the two IRandomNumberGenerator implementations that
 * RoyalPasswordGenerator chooses between: one over System.Random and one over a cryptographic
 * RandomNumberGenerator through NextInt.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace CytaTro.Utils
{

    public static class ZXCVBNDictionaries
    {
        private static string m_English;
        private static string m_FemaleNames;
        private static string m_MaleNames;
        private static string m_Passwords;
        private static string m_Surnames;
        private static string m_AdjacencyGraph;

        /// <summary>
        /// Each getter reads its resource only while its cached field is null, so a read that
        /// throws is attempted again on the next access rather than being cached.
        /// </summary>
        public static string English { get { if (m_English == null) { m_English = ReadResource("English.lst"); } return m_English; } }
        public static string FemaleNames { get { if (m_FemaleNames == null) { m_FemaleNames = ReadResource("female_names.lst"); } return m_FemaleNames; } }
        public static string MaleNames { get { if (m_MaleNames == null) { m_MaleNames = ReadResource("male_names.lst"); } return m_MaleNames; } }
        public static string Passwords { get { if (m_Passwords == null) { m_Passwords = ReadResource("passwords.lst"); } return m_Passwords; } }
        public static string Surnames { get { if (m_Surnames == null) { m_Surnames = ReadResource("surnames.lst"); } return m_Surnames; } }
        public static string AdjacencyGraphs { get { if (m_AdjacencyGraph == null) { m_AdjacencyGraph = ReadResource("adjacency_graphs.lst"); } return m_AdjacencyGraph; } }

        /// <summary>
        /// The name is combined into "CytaTro.Utils.PasswordGenerator.Dicts." + fileName, so the
        /// file must be embedded under exactly that name. If it is missing, the stream is null and
        /// the StreamReader constructor throws.
        /// </summary>
        private static string ReadResource(string fileName)
        {
            string list = string.Empty;
            // Resources are taken from the assembly that defines RoyalPasswordGenerator.
            Assembly assembly = typeof(RoyalPasswordGenerator).GetTypeInfo().Assembly;
            using (StreamReader sr = new StreamReader(assembly.GetManifestResourceStream("CytaTro.Utils.PasswordGenerator.Dicts." + fileName)))
            {
                list = sr.ReadToEnd();
            }
            return list;
        }
    }

    public class BasicRandomNumberGenerator : IRandomNumberGenerator
    {
        private readonly Random m_random = new Random();

        /// <summary>
        /// Random.Next returns a value from minValue up to, but not including, maxValue. It returns
        /// minValue when the two are equal and throws ArgumentOutOfRangeException when minValue is
        /// greater.
        /// </summary>
        public int Next(int minValue, int maxValue)
        {
            return m_random.Next(minValue, maxValue);
        }
    }

    public class CryptographicRandomNumberGenerator : IRandomNumberGenerator
    {
        private readonly RandomNumberGenerator m_rng = RandomNumberGenerator.Create();

        public int Next(int minValue, int maxValue)
        {
            // Uses the same half-open range as the basic generator, drawn by NextInt from four
            // random bytes per attempt.
            return m_rng.NextInt(minValue, maxValue);
        }
    }
}
