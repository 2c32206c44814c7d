/*
 * Reads a GDT file named by the first argument, parses it into records and nested objects, and
 * prints them as an indented tree. Each record is followed by its own lines and then its objects,
 * which ZeigeObjekt prints recursively. Any further arguments are taken as field codes and looked
 * up in the whole file.
 */
using System;

namespace BRARETIA.KBV.XDT.Beispiel
{
    /// <summary>
    /// Liest eine GDT-Datei, zeigt ihre Sätze und Objekte als Baum und sucht die genannten Felder.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Aufruf: dotnet run --project example -- <datei.gdt> [Kennnummer ...]");
                // Without a file path, the usage text is printed and exit code 1 signals the
                // error.
                return 1;
            }

            GDT gdt = GDT.FromXDT(XDT.Read(args[0]));
            Console.WriteLine($"Satzart {gdt.Satzart}");
            foreach (Satz satz in gdt.SatzList)
            {
                Console.WriteLine(satz);
                foreach (Zeile zeile in satz.Zeilen)
                {
                    Console.WriteLine($"  {zeile}");
                }
                foreach (Objekt objekt in satz.Objekte)
                {
                    ZeigeObjekt(objekt, "  ");
                }
            }

            for (int i = 1; i < args.Length; i++)
            {
                // int.Parse throws FormatException for a non-numeric argument, and FindeFeld
                // returns null when no line has that code.
                Zeile feld = gdt.FindeFeld(int.Parse(args[i]));
                Console.WriteLine(feld != null ? $"{args[i]}: {feld.Wert}" : $"{args[i]}: nicht in der Datei");
            }

            return 0;
        }


        /// <summary>
        /// Zeigt ein Objekt mit seinen Zeilen und, weiter eingerückt, seinen Unterobjekten.
        /// </summary>
        private static void ZeigeObjekt(Objekt objekt, string einzug)
        {
            Console.WriteLine($"{einzug}{objekt}");
            foreach (Zeile zeile in objekt.Zeilen)
            {
                Console.WriteLine($"{einzug}  {zeile}");
            }
            foreach (Objekt unterobjekt in objekt.Objekte)
            {
                ZeigeObjekt(unterobjekt, einzug + "  ");
            }
        }
    }
}
