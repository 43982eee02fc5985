/*
 * Checks the import screens for the follow-up files 5 and 6 and the logistics file 7. Each import
 * goes through Importer, which writes the given lines to a text file named after the import
 * control and returns the control data set. Resultat reads the error codes and report lines from
 * that data set. Every test gets a fresh program, database and window from the constructor, and
 * Dispose releases them after the test. A second import in the same test replaces the first: when
 * any line is rejected, the table ends empty and the file is marked as not imported.
 */
using System.Linq;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    /// <summary>
    /// Ecrans du suivi des intervenants (fichiers 5 et 6) et de la logistique (fichier 7) d'un établissement ex-DG
    /// dont les séjours PMSI 101 à 103 sont importés ; les fichiers les désignent par leur numéro court, complété sur 9 caractères.
    /// SA de l'ARCAnH : salariés 93531011 et 93531012 (minutes), libéral 93531021 (montants).
    /// </summary>
    public class SuiviTests : TestAramis
    {
        private readonly BoitesMessage _boites;
        private readonly frmAramis _fenetre;

        /// <summary>
        /// The window and message capture are opened once per test and shared by its imports.
        /// </summary>
        public SuiviTests()
        {
            DemarrerProgramme();
            Jeux.ImporterArcanhEtPmsi(Dossier, "EX_DG");
            Jeux.ChoisirNumeroPmsi();
            _boites = new BoitesMessage();
            _fenetre = Fenetre.Ouvrir();
        }

        /// <summary>
        /// The window is closed before the message capture it reports to, then the base test state
        /// is released.
        /// </summary>
        public override void Dispose()
        {
            _fenetre.Dispose();
            _boites.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// T selects the screen holding the import control; the input file is written next to the
        /// test data as controle + ".txt".
        /// </summary>
        private dsControle Importer<T>(string controle, params string[] lignes) where T : Control
        {
            return Resultat.Importer(Fenetre.Ecran<T>(_fenetre), controle, Fichier(controle + ".txt"), lignes);
        }

        private static int Compter(string table)
        {
            return Etat.BaseEtab.Selection("SELECT * FROM " + table).Count;
        }

        [Fact]
        public void Fichier5_MinutesDesSalariesEtRegles()
        {
            ucSuivi ecran = Fenetre.Ecran<ucSuivi>(_fenetre);
            // File 5 is declared mandatory on the follow-up screen.
            Assert.True(Fenetre.Champ<ucImportFichier>(ecran, "fImpSuivi5").FichierObligatoire);

            dsControle ds = Importer<ucSuivi>("fImpSuivi5", "101;10012016;93531011;45", "102;15032016;93531012;60", "101;25012016;93531011;30");
            Assert.Empty(Resultat.Codes(ds));
            Assert.Equal(3, Compter("SUIVI5"));
            // R012 sums the minutes per SA: 93531011 gets 45 + 30 = 75, and 93531012 gets 60.
            Assert.Equal(new[] { "93531011;75", "93531012;60" }, Resultat.Rapport(ds, "R012"));
            // R011 counts lines per SA: two lines for 93531011 and one for 93531012.
            Assert.Equal(new[] { "93531011;2", "93531012;1" }, Resultat.Rapport(ds, "R011"));

            // This import mixes a self-employed SA, dates outside the stays, and 500 and 0
            // minutes.
            ds = Importer<ucSuivi>("fImpSuivi5", "101;12012016;93531021;30", "101;25042016;93531011;30", "101;25022016;93531011;30", "102;15032016;93531011;500", "102;16032016;93531011;0");
            // Codes are sorted before comparing, so the order in which errors are reported does
            // not matter.
            Assert.Equal(new[] { "F5-C03", "F5-C04", "F5-C05", "F5-C10", "F5-C11", "F5-C12" }, Resultat.Codes(ds).OrderBy(c => c));
            // A single rejected line cancels the whole import and also removes the three rows of
            // the previous one.
            Assert.Equal(0, Compter("SUIVI5"));
            Assert.False(new FichierImportSrv().RecupererFichierImportParId(5).ImportOK);
        }

        [Fact]
        public void Fichier6_MontantsEtPassagesDesLiberauxEtRegles()
        {
            dsControle ds = Importer<ucSuivi>("fImpSuivi6", "101;10012016;93531021;35,50;2", "102;20032016;93531021;48,00;1");
            Assert.Empty(Resultat.Codes(ds));
            Assert.Equal(2, Compter("SUIVI6"));
            // Amounts use a decimal comma: R015 gives 35,50 + 48,00 = 83,50 and R016 gives 2 + 1 =
            // 3 visits.
            Assert.Equal("93531021;83,50", Assert.Single(Resultat.Rapport(ds, "R015")));
            Assert.Equal("93531021;3", Assert.Single(Resultat.Rapport(ds, "R016")));

            ds = Importer<ucSuivi>("fImpSuivi6", "101;10012016;93531011;35,50;2", "102;20032016;93531021;0;1", "102;21032016;93531021;12,00;0", "101;01122015;93531021;10,00;1");
            // F6-C02 and F6-C10 are filtered out, so the test pins only the four other codes,
            // whether or not those two occur.
            Assert.Equal(new[] { "F6-C04", "F6-C07", "F6-C11", "F6-C17" }, Resultat.Codes(ds).Where(c => c != "F6-C02" && c != "F6-C10").OrderBy(c => c));
            Assert.Equal(0, Compter("SUIVI6"));
        }

        [Fact]
        public void Fichier7_LogistiqueEtRegles_LesDoublonsAnnulentLImport()
        {
            ucLogistique ecran = Fenetre.Ecran<ucLogistique>(_fenetre);
            dsControle ds = Importer<ucLogistique>("fImpLogist7", "101;4;1", "102;2;2", "103;3;1");
            Assert.Empty(Resultat.Codes(ds));
            Assert.Equal(3, Compter("LOGIST7"));
            // R018 sums the second column over all stays: 4 + 2 + 3 = 9.
            Assert.Equal("Tous;9", Assert.Single(Resultat.Rapport(ds, "R018")));
            Assert.True(new FichierImportSrv().RecupererFichierImportParId(7).ImportOK);

            // Stay 101 appears twice, which raises only F7-C04 and marks file 7 as not imported.
            ds = Importer<ucLogistique>("fImpLogist7", "101;4;1", "102;2;2", "101;3;1");
            Assert.Equal(new[] { "F7-C04" }, Resultat.Codes(ds));
            Assert.False(new FichierImportSrv().RecupererFichierImportParId(7).ImportOK);

            ds = Importer<ucLogistique>("fImpLogist7", "101;0;1", "102;2;3", "103;150;1");
            Assert.Equal(new[] { "F7-C02", "F7-C03", "F7-C05" }, Resultat.Codes(ds).OrderBy(c => c));
        }
    }
}
