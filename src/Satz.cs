using System.Collections.Generic;
using System.Linq;

namespace BRARETIA.KBV.XDT
{
    /// <summary>
    /// One record from 8000 to 8001. Its own fields are in Zeilen and its top-level objects in
    /// Objekte.
    /// </summary>
    public class Satz
    {
        /// <summary>
        /// The line number of the opening 8000 line.
        /// </summary>
        public int Zeilennummer { get; private set; }
        public Satzart Satzart { get; private set; }
        public List<Objekt> Objekte { get; set; } = new List<Objekt>();
        public List<Zeile> Zeilen { get; set; } = new List<Zeile>();

        public Satz(int zeilennummer, Satzart art)
        {
            this.Zeilennummer = zeilennummer;
            this.Satzart = art;
        }

        public override string ToString()
        {
            return $"{Zeilennummer}, Satz {Satzart}";
        }


        /// <summary>
        /// Sucht ein Objekt in diesem Satz 
        /// (Rekursive Methode)
        /// </summary>
        /// <param name="objektID">Objektverweis nach dem gesucht werden soll</param>
        /// <returns>Ein Objekt oder null</returns>
        public Objekt FindeObjekt(int objektID)
        {
            return FindeObjekt((Objektverweise)objektID);
        }


        /// <summary>
        /// Sucht ein Objekt in diesem Satz 
        /// (Rekursive Methode)
        /// </summary>
        /// <param name="objektID">Objektverweis nach dem gesucht werden soll</param>
        /// <returns>Ein Objekt oder null</returns>
        public Objekt FindeObjekt(Objektverweise objektID)
        {
            // Pre-order depth-first search. An object is tested before its children, and an
            // earlier sibling's subtree before the next sibling.
            foreach (Objekt objekt in Objekte)
            {
                if (objekt.ObjektID == objektID)
                {
                    return objekt;
                }

                Objekt o = objekt.FindeObjekt(objektID);
                if (o != null)
                {
                    return o;
                }
            }

            return null;
        }


        /// <summary>
        /// Sucht ein Feld (Zeile) im diesem Datensatz
        /// (Rekursive Methode)
        /// </summary>
        /// <param name="kennnummer">Kennnummer nach der gesucht werden soll</param>
        /// <returns>Die Zeile oder null wenn nicht gefunden</returns>
        public Zeile FindeFeld(int kennnummer)
        {
            return FindeFeld((Kennnummer)kennnummer);
        }


        /// <summary>
        /// Sucht ein Feld (Zeile) im diesem Datensatz
        /// (Rekursive Methode)
        /// </summary>
        /// <param name="kennnummer">Kennnummer nach der gesucht werden soll</param>
        /// <returns>Die Zeile oder null wenn nicht gefunden</returns>
        public Zeile FindeFeld(Kennnummer kennnummer)
        {
            // The record's own fields take precedence over fields inside objects.
            Zeile z = Zeilen.FirstOrDefault(z => z.Kennnummer == kennnummer);
            if (z != null)
            {
                return z;
            }

            // Objects are searched depth-first in file order. The first hit is returned even if
            // the same code occurs again later.
            foreach (Objekt o in Objekte)
            {
                z = o.FindeFeld(kennnummer);
                if (z != null)
                {
                    return z;
                }
            }

            return null;
        }
    }
}
