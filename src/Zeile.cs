/*
 * Holds one parsed line: position, declared length, field number and value.
 */
namespace BRARETIA.KBV.XDT
{
    public class Zeile
    {
        public int Zeilennummer { get; set; }
        public int Laenge { get; set; }
        public Kennnummer Kennnummer { get; set; }
        public string Wert { get; set; }

        public override string ToString()
        {
            // Pads the field number to four digits, so 301 prints as 0301.
            return $"{Zeilennummer}, {Laenge}, {(int)Kennnummer:0000} {Wert}";
        }
    }
}
