/*
 * Reads line-based field data from a file path, byte array or memory stream into a flat list of
 * Zeile entries, decoding text as ISO-8859-15. Each line carries a three-digit length, a
 * four-digit field number and the value; Wert and Werte then query that list by field number.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BRARETIA.KBV.XDT
{
    public class XDT
    {
        public List<Zeile> Zeilen { get; set; } = new List<Zeile>();

        public IEnumerable<string> Werte(Kennnummer kennnummer)
        {
            // Lazy sequence of every matching value in file order; empty when none match.
            return Zeilen?.Where(z => z.Kennnummer == kennnummer).Select(z => z.Wert);
        }


        public string Wert(Kennnummer kennnummer)
        {
            // First matching value, or null when the field is absent.
            return Zeilen?.FirstOrDefault(z => z.Kennnummer == kennnummer)?.Wert;
        }


        public string Wert(int kennnummer)
        {
            return Wert((Kennnummer)kennnummer);
        }


        public static XDT Read(string file)
        {
            return Read(File.ReadAllBytes(file));
        }


        public static XDT Read(byte[] data)
        {
            return Read(new MemoryStream(data));
        }


        public static XDT Read(MemoryStream ms)
        {
            return Parse(ms);
        }


        private static XDT Parse(MemoryStream ms)
        {
            // On .NET this code page is available only after the code-page encoding provider has
            // been registered. Without it GetEncoding throws.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Encoding encoding = Encoding.GetEncoding("ISO-8859-15");

            XDT xdt = new XDT();

            using (StreamReader reader = new StreamReader(ms, encoding))
            {
                int zeilennummer = 1;
                while (!reader.EndOfStream)
                {
                    string str = reader.ReadLine();

                    // Seven characters are the minimum to hold the length and field number, so
                    // empty lines also throw.
                    if (str.Length < 7)
                    {
                        throw new FormatException($"Zeile ist zu kurz. Zeile '{zeilennummer}'");
                    }

                    int laenge = int.Parse(str.Substring(0, 3));

                    // Field numbers are cast without checking, so unknown numbers are still kept.
                    int kennnummer = int.Parse(str.Substring(3, 4));

                    string wert = str.Substring(4 + 3);

                    // The declared length counts prefix, value and two line-end characters: value
                    // ABC needs 3+4+3+2 = 12, so the line must start with 012.
                    int len = 4 + 3 + wert.Length + 2;
                    if (laenge != len)
                    {
                        throw new FormatException("Länge für Inhalt stimmt nicht");
                    }

                    Zeile zeile = new Zeile()
                    {
                        Zeilennummer = zeilennummer++,
                        Laenge = laenge,
                        Kennnummer = (Kennnummer)kennnummer,
                        Wert = wert,
                    };

                    xdt.Zeilen.Add(zeile);
                }
            }

            return xdt;
        }
    }
}
