using System.Collections.Generic;
using System.Linq;

namespace BRARETIA.KBV.XDT
{
    /// <summary>
    /// An object from 8002 to its matching 8003. It may hold further objects nested to any depth.
    /// </summary>
    public class Objekt
    {
        /// <summary>
        /// The line number of the opening 8002 line.
        /// </summary>
        public int Zeilennummer { get; private set; }
        public Objektverweise ObjektID { get; private set; }
        public List<Objekt> Objekte { get; set; } = new List<Objekt>();
        public List<Zeile> Zeilen { get; set; } = new List<Zeile>();

        public Objekt(int zeilennummer, Objektverweise objektID)
        {
            this.Zeilennummer = zeilennummer;
            this.ObjektID = objektID;
        }

        public override string ToString()
        {
            return $"{Zeilennummer}, Objekt {ObjektID}";
        }

        /// <summary>
        /// Sucht ein Objekt im diesem Objekt 
        /// (Rekursive Methode)
        /// </summary>
        /// <param name="objektID">Objektverweis nach dem gesucht werden soll</param>
        /// <returns>Ein Objekt oder null</returns>
        public Objekt FindeObjekt(int objektID)
        {
            return FindeObjekt((Objektverweise)objektID);
        }


        /// <summary>
        /// Sucht ein Objekt im diesem Objekt 
        /// (Rekursive Methode)
        /// </summary>
        /// <param name="objektID">Objektverweis nach dem gesucht werden soll</param>
        /// <returns>Ein Objekt oder null</returns>
        public Objekt FindeObjekt(Objektverweise objektID)
        {
            // Only descendants are searched. This object's own ID is not compared, so it never
            // returns itself.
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
            // Own fields come before those of nested objects, so the nearest level wins.
            Zeile z = Zeilen.FirstOrDefault(z => z.Kennnummer == kennnummer);
            if (z != null)
            {
                return z;
            }

            // The search goes down depth-first. A field in an earlier child's subtree wins over a
            // later sibling.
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
