using System;
using System.Collections.Generic;
using System.Linq;

namespace BRARETIA.KBV.XDT
{
    /// <summary>
    /// Enthält die Struktur einer GDT-Datei
    /// </summary>
    public class GDT : XDT
    {
        /// <summary>
        /// Taken from the value of the first line. In a GDT file that line is expected to be the
        /// 8000 record type of the first record.
        /// </summary>
        public Satzart Satzart { get; private set; }

        /// <summary>
        /// Holds only records closed by an 8001 line. A record with no closing line is never added.
        /// </summary>
        public List<Satz> SatzList = new List<Satz>();

        /// <summary>
        /// Builds a tree of records and nested objects from the flat lines of xdt. The lines are
        /// shared with xdt, not copied. Throws when the first line's value is not an integer, and
        /// when an object end does not match the innermost open object.
        /// </summary>
        public static GDT FromXDT(XDT xdt)
        {
            if (xdt == null)
            {
                return null;
            }

            GDT gdt = new GDT();
            gdt.Zeilen = xdt.Zeilen;
            // An empty or null line list gives int.Parse(null), which throws before any record is
            // built.
            gdt.Satzart = (Satzart)int.Parse(gdt.Zeilen?.FirstOrDefault()?.Wert);

            // Suche nach Sätzen
            Satz satz = null;
            // Innermost open object is on top. Lines go to that object, or to the record when no
            // object is open.
            Stack<Objekt> stack = new Stack<Objekt>();
            foreach (Zeile zeile in xdt.Zeilen)
            {
                Objekt objekt = (stack.Count > 0 ? stack.Peek() : null);

                // The 8000 line opens a record but is not stored in satz.Zeilen. Objects still
                // open from the previous record are dropped with the old stack.
                if (zeile.Kennnummer == Kennnummer.Satzart_8000)
                {
                    Satzart art = (Satzart)int.Parse(zeile.Wert);
                    // A record still open here without an 8001 line is replaced and lost.
                    satz = new Satz(zeile.Zeilennummer, art);
                    stack = new Stack<Objekt>();
                }
                else if (zeile.Kennnummer == Kennnummer.Satzende_8001)
                {
                    if (satz != null)
                    {
                        gdt.SatzList.Add(satz);
                    }
                    satz = null;
                    // Lines after this and before the next 8000 belong to no record. They are
                    // found only through the flat Zeilen list.
                    stack = new Stack<Objekt>();
                }
                else if (zeile.Kennnummer == Kennnummer.ObjektIdent_8002)
                {
                    // The prefix is removed before parsing, e.g. "Obj_0045" gives 45, which is
                    // Patient_0045. Any other non-numeric text throws.
                    Objektverweise objektID = (Objektverweise)int.Parse(zeile.Wert.Replace("Obj_", ""));
                    Objekt neuesObjekt = new Objekt(zeile.Zeilennummer, objektID);
                    // A nested object is attached to its parent only, so it is reached by
                    // recursing from the record.
                    if (objekt != null)
                    {
                        objekt.Objekte.Add(neuesObjekt);
                    }
                    else if (satz != null)
                    {
                        satz.Objekte.Add(neuesObjekt);
                    }
                    // Pushed even outside a record, so object ends must still balance there.
                    stack.Push(neuesObjekt);
                }
                else if (zeile.Kennnummer == Kennnummer.Objektende_8003)
                {
                    // An 8003 line with no open object has objekt null and throws a
                    // NullReferenceException. An ID that differs from the innermost object fails
                    // the whole parse.
                    if (int.Parse(zeile.Wert.Replace("Obj_", "")) == (int)objekt.ObjektID)
                    {
                        stack.Pop();
                    }
                    else
                    {
                        throw new Exception("Error in GDT");
                    }
                }
                else
                {
                    // Lines outside both a record and an object are skipped here.
                    if (objekt != null)
                    {
                        objekt.Zeilen.Add(zeile);
                    }
                    else if (satz != null)
                    {
                        satz.Zeilen.Add(zeile);
                    }
                }
            }

            return gdt;
        }


        /// <summary>
        /// Sucht einen Satz in diese GDT 
        /// </summary>
        /// <param name="art">Satzart nach dem gesucht werden soll</param>
        /// <returns>Ein Satz oder null</returns>
        public Satz FindeSatz(int art)
        {
            return FindeSatz((Satzart)art);
        }


        /// <summary>
        /// Sucht einen Satz in diese GDT 
        /// </summary>
        /// <param name="art">Satzart nach dem gesucht werden soll</param>
        /// <returns>Ein Satz oder null</returns>
        public Satz FindeSatz(Satzart art)
        {
            // Gives the first match in file order when several records share a type.
            return SatzList.FirstOrDefault(s => s.Satzart == art);
        }


        /// <summary>
        /// Sucht ein Objekt durch alle Sätze in diesem GDT 
        /// (Rekursive Methode)
        /// </summary>
        /// <param name="objektID">Objektverweis nach der gesucht werden soll</param>
        /// <returns>Ein Objekt oder null</returns>
        public Objekt FindeObjekt(int objektID)
        {
            return FindeObjekt((Objektverweise)objektID);
        }


        /// <summary>
        /// Sucht ein Objekt durch alle Sätze in diesem GDT 
        /// (Rekursive Methode)
        /// </summary>
        /// <param name="objektID">Objektverweis nach der gesucht werden soll</param>
        /// <returns>Ein Objekt oder null</returns>
        public Objekt FindeObjekt(Objektverweise objektID)
        {
            // Records are searched in file order, and the first record holding the ID wins.
            foreach (Satz s in SatzList)
            {
                Objekt o = s.FindeObjekt(objektID);
                if (o != null)
                {
                    return o;
                }
            }

            return null;
        }


        /// <summary>
        /// Sucht ein Feld (Zeile) im diesem Datensatz
        /// </summary>
        /// <param name="kennnummer">Kennnummer nach der gesucht werden soll</param>
        /// <returns>Die Zeile oder null wenn nicht gefunden</returns>
        public Zeile FindeFeld(int kennnummer)
        {
            return FindeFeld((Kennnummer)kennnummer);
        }


        /// <summary>
        /// Sucht ein Feld (Zeile) im diesem Datensatz
        /// </summary>
        /// <param name="kennnummer">Kennnummer nach der gesucht werden soll</param>
        /// <returns>Die Zeile oder null wenn nicht gefunden</returns>
        public Zeile FindeFeld(Kennnummer kennnummer)
        {
            // Searches the flat line list of the whole file, so marker lines and lines outside
            // records can match too.
            return Zeilen.FirstOrDefault(z => z.Kennnummer == kennnummer);
        }
    }
}
