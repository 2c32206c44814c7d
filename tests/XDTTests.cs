/*
 * Tests reading raw XDT bytes into numbered lines, the value lookups on that flat list, and how
 * lines, records and objects print. Datei builds well-formed input, which GDTTests also uses. Read
 * accepts either a file path or a byte array.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace BRARETIA.KBV.XDT.Tests
{
    public class XDTTests
    {
        /// <summary>
        /// Builds a file from lines of code and value, each with its declared length and CR LF.
        /// Latin-1 writes the same bytes as ISO-8859-15 here; its '¤' is byte 0xA4, read as '€'.
        /// </summary>
        internal static byte[] Datei(params string[] zeilen)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string zeile in zeilen)
            {
                // The prefix counts its own three digits and the CR LF, so "80006310" gives 8 + 5
                // = 13 and the line "01380006310\r\n".
                sb.Append($"{zeile.Length + 5:000}{zeile}\r\n");
            }
            return Encoding.Latin1.GetBytes(sb.ToString());
        }


        [Fact]
        public void Read_LiestDateiInIso8859_15()
        {
            string pfad = Path.GetTempFileName();
            File.WriteAllBytes(pfad, Datei("80006310", "6220Preis 5 \u00A4, Bef\u00E4hig"));

            XDT xdt = XDT.Read(pfad);
            // The file is deleted before the asserts, so a failing assertion leaves no temp file
            // behind.
            File.Delete(pfad);

            Assert.Equal(2, xdt.Zeilen.Count);
            Assert.Equal(1, xdt.Zeilen[0].Zeilennummer);
            Assert.Equal(13, xdt.Zeilen[0].Laenge);
            Assert.Equal(Kennnummer.Satzart_8000, xdt.Zeilen[0].Kennnummer);
            Assert.Equal("6310", xdt.Zeilen[0].Wert);
            Assert.Equal(2, xdt.Zeilen[1].Zeilennummer);
            Assert.Equal(Kennnummer.Befund_6220, xdt.Zeilen[1].Kennnummer);
            Assert.Equal("Preis 5 €, Befähig", xdt.Zeilen[1].Wert);
        }


        [Theory]
        [InlineData("01380006310\r\n123456\r\n")]
        [InlineData("01480006310\r\n")]
        [InlineData("0x380006310\r\n")]
        [InlineData("0138a006310\r\n")]
        public void Read_FehlerhafteZeile_WirftFormatException(string inhalt)
        {
            // The cases are a second line whose declared length of 123 does not match, a declared
            // 14 for a 13-character line, a non-digit in the length, and a non-digit in the code.
            Assert.Throws<FormatException>(() => XDT.Read(Encoding.ASCII.GetBytes(inhalt)));
        }


        [Fact]
        public void WertUndWerte_SuchenInDerFlachenListe()
        {
            XDT xdt = XDT.Read(Datei("80006310", "3101M\u00FCller", "3102Anna", "3101Meier"));

            // Wert returns the first match, so Müller wins over Meier, and returns null when the
            // code is missing. Werte returns all matches in order, and an empty sequence rather
            // than null.
            Assert.Equal("Müller", xdt.Wert(Kennnummer.Nachname_3101));
            Assert.Equal("Anna", xdt.Wert(3102));
            Assert.Null(xdt.Wert(Kennnummer.Geburtsdatum_3103));
            Assert.Equal(new[] { "Müller", "Meier" }, xdt.Werte(Kennnummer.Nachname_3101));
            Assert.Empty(xdt.Werte(Kennnummer.Geburtsdatum_3103));
        }


        [Fact]
        public void ToString_ZeigtZeileSatzUndObjekt()
        {
            GDT gdt = GDT.FromXDT(XDT.Read(Datei("80006310", "0102Firma", "8002Obj_0045", "8003Obj_0045", "80016310")));
            Satz satz = gdt.SatzList.Single();

            // A line prints its number, length, code and value; "0102Firma" is 9 characters plus
            // 5, giving 14, and the code keeps its leading zero.
            Assert.Equal("1, 13, 8000 6310", gdt.Zeilen[0].ToString());
            Assert.Equal("2, 14, 0102 Firma", satz.Zeilen[0].ToString());
            Assert.Equal("1, Satz Daten_Einer_Untersuchung_Uebermitteln_6310", satz.ToString());
            Assert.Equal("3, Objekt Patient_0045", satz.Objekte[0].ToString());
        }
    }
}
