/*
 * Checks how GDT.FromXDT groups a flat XDT line list into records and nested objects, and how the
 * search methods walk that tree. Most tests share one parsed example and assert its line numbers.
 * FromXDT_FalschesObjektende_Wirft builds its own malformed inputs, and FromXDT_OhneXDT_GibtNull
 * passes null. Searches are checked at the file, record and object level.
 */
using System;
using System.Linq;
using Xunit;

namespace BRARETIA.KBV.XDT.Tests
{
    public class GDTTests
    {
        /// <summary>
        /// Three closed records and one left open. The first holds a Patient with a nested Person,
        /// a line of the Patient after that Person, a second Person and a line of its own.
        /// </summary>
        private static readonly GDT Beispiel = GDT.FromXDT(XDT.Read(XDTTests.Datei(
            "80006310",
            "8002Obj_0045",
            "8002Obj_0047",
            "3101M\u00FCller",
            "8003Obj_0047",
            "30001",
            "8003Obj_0045",
            "8002Obj_0047",
            "3101Schmidt",
            "8003Obj_0047",
            "300099",
            "80016310",
            "80006311",
            "8002Obj_0057",
            "6220Befund",
            "8003Obj_0057",
            "80016311",
            "80006310",
            "80016310",
            "80006302",
            "3101Offen")));


        [Fact]
        public void FromXDT_BautSaetzeUndVerschachtelteObjekte()
        {
            Assert.Equal(Satzart.Daten_Einer_Untersuchung_Uebermitteln_6310, Beispiel.Satzart);
            Assert.Equal(new[] { 1, 13, 18 }, Beispiel.SatzList.Select(s => s.Zeilennummer));

            Satz satz = Beispiel.SatzList[0];
            Assert.Equal(new[] { 11 }, satz.Zeilen.Select(z => z.Zeilennummer));
            Assert.Equal(new[] { 2, 8 }, satz.Objekte.Select(o => o.Zeilennummer));

            Objekt patient = satz.Objekte[0];
            Assert.Equal(Objektverweise.Patient_0045, patient.ObjektID);
            Assert.Equal(new[] { 6 }, patient.Zeilen.Select(z => z.Zeilennummer));
            Objekt person = patient.Objekte.Single();
            Assert.Equal(Objektverweise.Person_0047, person.ObjektID);
            Assert.Equal("Müller", person.Zeilen.Single().Wert);
        }


        [Fact]
        public void FromXDT_OhneXDT_GibtNull()
        {
            Assert.Null(GDT.FromXDT(null));
        }


        [Theory]
        [InlineData("80006310 8002Obj_0045 8003Obj_0047")]
        [InlineData("80006310 8002Obj_0045 8002Obj_0047 8003Obj_0045")]
        [InlineData("80006310 8003Obj_0045")]
        public void FromXDT_FalschesObjektende_Wirft(string zeilen)
        {
            // Each case breaks nesting: an end code for a different object, an inner object still
            // open when the outer one ends, or an end with nothing open.
            XDT xdt = XDT.Read(XDTTests.Datei(zeilen.Split(' ')));

            Assert.ThrowsAny<Exception>(() => GDT.FromXDT(xdt));
        }


        [Fact]
        public void FindeSatz_GibtErstenGeschlossenenSatz()
        {
            Assert.Equal(1, Beispiel.FindeSatz(Satzart.Daten_Einer_Untersuchung_Uebermitteln_6310).Zeilennummer);
            Assert.Equal(13, Beispiel.FindeSatz(6311).Zeilennummer);
            Assert.Null(Beispiel.FindeSatz(Satzart.Neue_Untersuchung_Anfordern_6302));
        }


        [Fact]
        public void FindeObjekt_SuchtVorDerTiefeNach()
        {
            Satz satz = Beispiel.SatzList[0];
            Objekt patient = satz.Objekte[0];

            Assert.Equal(14, Beispiel.FindeObjekt(Objektverweise.Untersuchungsergebnis_GDT_0057).Zeilennummer);
            Assert.Equal(3, Beispiel.FindeObjekt(47).Zeilennummer);
            Assert.Null(Beispiel.FindeObjekt(Objektverweise.Diagnose_0100));
            Assert.Equal(3, satz.FindeObjekt(Objektverweise.Person_0047).Zeilennummer);
            Assert.Null(satz.FindeObjekt(57));
            Assert.Equal(3, patient.FindeObjekt(47).Zeilennummer);
            // An object searches only below itself, so the Patient does not find itself.
            Assert.Null(patient.FindeObjekt(Objektverweise.Patient_0045));
        }


        [Fact]
        public void FindeFeld_EigeneZeilenVorObjekten()
        {
            Satz satz = Beispiel.SatzList[0];
            Objekt patient = satz.Objekte[0];

            Assert.Equal(1, Beispiel.FindeFeld(Kennnummer.Satzart_8000).Zeilennummer);
            Assert.Equal(4, Beispiel.FindeFeld(3101).Zeilennummer);
            Assert.Null(Beispiel.FindeFeld(Kennnummer.Vorname_3102));
            Assert.Equal(11, satz.FindeFeld(Kennnummer.Patientennummer_3000).Zeilennummer);
            Assert.Equal(4, satz.FindeFeld(3101).Zeilennummer);
            Assert.Null(Beispiel.SatzList[1].FindeFeld(3101));
            Assert.Equal(6, patient.FindeFeld(Kennnummer.Patientennummer_3000).Zeilennummer);
            Assert.Equal(4, patient.FindeFeld(3101).Zeilennummer);
            // The nested Person does not search its parent Patient, whose 3000 line is at 6.
            Assert.Null(patient.Objekte[0].FindeFeld(3000));
        }
    }
}
