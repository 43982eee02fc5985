/*
 * Exercises the home-care charges screen of an ex-OQN establishment from start to finish. Each
 * test writes semicolon-separated lines to a text file and feeds them through one of the screen's
 * ucImportFichier controls. It then checks the reported error codes, the report rows, the CHARGE1
 * to CHARGE4, FICHIER4B and FICHIER8 tables, the per-file export files and the step states. The
 * constructor builds the shared state in a fixed order: program started, ARCAnH and PMSI imported,
 * PMSI number chosen, message-box watcher running, then the main window and the screen opened
 * through its menu node. A second class checks that an ex-DG establishment gets files 4 and 4 bis
 * disabled.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    /// <summary>
    /// Ecran des charges au domicile (fichiers 1, 2, 3, 4, 4 bis et 8) d'un établissement ex-OQN dont les séjours
    /// PMSI 101 à 103 sont importés ; les fichiers les désignent par leur numéro PMSI court, complété sur 20 caractères.
    /// </summary>
    public class ChargesTests : TestAramis
    {
        /// <summary>
        /// Collects and closes every modal box raised during the test; it is created before
        /// Fenetre.Ouvrir so that a box shown while the window opens does not hold up the test.
        /// </summary>
        private readonly BoitesMessage _boites;
        private readonly frmAramis _fenetre;
        private readonly ucChargesDomicile _ecran;

        /// <summary>
        /// Order matters: DemarrerProgramme makes the software the entry assembly before any
        /// service reads its version, and the EX_OQN import gives 20-character stay identifiers.
        /// ChoisirNumeroPmsi validates the Identifiant séjour step; ChargesExDGTests, which skips
        /// it, expects a message naming that step.
        /// </summary>
        public ChargesTests()
        {
            DemarrerProgramme();
            Jeux.ImporterArcanhEtPmsi(Dossier, "EX_OQN");
            Jeux.ChoisirNumeroPmsi();
            _boites = new BoitesMessage();
            _fenetre = Fenetre.Ouvrir();
            _ecran = Fenetre.Ecran<ucChargesDomicile>(_fenetre);
        }

        /// <summary>
        /// Disposes in reverse order of creation; base.Dispose, which restores the working
        /// directory and deletes the test folder, runs last.
        /// </summary>
        public override void Dispose()
        {
            _fenetre.Dispose();
            _boites.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Writes the lines to &lt;controle&gt;.txt in the test folder and imports them through the
        /// control of that name on the charges screen. It returns that control's dsControle, which
        /// holds the error synthesis, the error details and the reports.
        /// </summary>
        private dsControle Importer(string controle, params string[] lignes)
        {
            return Resultat.Importer(_ecran, controle, Fichier(controle + ".txt"), lignes);
        }

        /// <summary>
        /// Stay numbers in ex-OQN files are 20 characters long, so "101" becomes seventeen zeros
        /// followed by 101, the form stored in IdentSej.
        /// </summary>
        private static string Id(string sejour)
        {
            return sejour.PadLeft(20, '0');
        }

        [Fact]
        public void Fichier1_LocationsEnregistreesAvecRapportsEtExportArcanh()
        {
            // The fourth line has an empty end date. The only code expected, F1-C04, does not stop
            // the import, so all four rows reach CHARGE1 in file order and the import is recorded
            // as successful.
            dsControle ds = Importer("fImpCharge1MatLoc", "101;1;05012016;20022016;1;450,00", "102;2;10032016;30062016;2;1200,50", "103;3;01112015;15012016;1;300,00",
                                     "103;2;01112015;;1;100,00");

            Assert.Equal(new[] { "F1-C04" }, Resultat.Codes(ds));
            Assert.Equal(new[] { Id("101"), Id("102"), Id("103"), Id("103") }, Etat.BaseEtab.Selection("SELECT IdentSej FROM CHARGE1 ORDER BY id").Select(l => l[0]));
            // R001 groups amounts by the second field: for type 2, 1200,50 from stay 102 plus
            // 100,00 from stay 103 gives 1300,50.
            Assert.Equal(new[] { "450,00", "1300,50", "300,00" }, Resultat.Rapport(ds, "R001").Select(l => l.Split(';')[1]));
            // The expected R002 values match the inclusive day counts of the dated periods: 05/01
            // to 20/02/2016 is 27 + 20 = 47, 10/03 to 30/06 is 22 + 30 + 31 + 30 = 113, and
            // 01/11/2015 to 15/01/2016 is 30 + 31 + 15 = 76.
            Assert.Equal(new[] { "47", "113", "76" }, Resultat.Rapport(ds, "R002").Select(l => l.Split(';')[1]));
            // ExportFichier1.txt, in the establishment's Export folder, holds one line per
            // location type, all under SA 93531012.
            Assert.Equal(new[] { "ALMMTL;93531012;450,00", "ALMML;93531012;1300,50", "ALMMPNL;93531012;56,00" },
                         File.ReadAllLines(Etat.EtabEnCours.CheminEtablissement + "Export\\ExportFichier1.txt"));
            Assert.True(new FichierImportSrv().RecupererFichierImportParId(1).ImportOK);
            Assert.True(File.Exists(Etat.EtabEnCours.CheminFichiers + "ErreurFichier1_SYNTH.csv"));
        }

        [Fact]
        public void Fichier1_Regles_UneErreurBloquanteAnnuleLeFichier()
        {
            dsControle ds = Importer("fImpCharge1MatLoc",
                "101;1;05012016;20022016;1;100,00",
                "101;4;05012016;20022016;1;100,00",
                "101;1;05012016;25022016;1;100,00",
                "101;1;25022016;28022016;1;100,00",
                "101;1;01012016;20022016;1;100,00",
                "103;1;01112015;31122015;1;50,00",
                "102;1;10032016;30062016;1;0",
                "102;1;10032016;30062016;1;12.5",
                "999;1;10032016;30062016;1;10,00");

            List<string> codes = Resultat.Codes(ds);
            Assert.Contains("F1-C02", codes);
            Assert.Contains("F1-C08", codes);
            Assert.Contains("F1-C07", codes);
            Assert.Contains("F1-C15", codes);
            Assert.Contains("F1-C13", codes);
            Assert.Contains("F1-C11", codes);
            Assert.Contains("F1-CG004", codes);
            Assert.Contains("F1-CG007", codes);
            Assert.False((bool)ds.ERREUR_SYNTHESE.Rows.Find("F1-C08")["Bloquant"]);
            Assert.Empty(Etat.BaseEtab.Selection("SELECT * FROM CHARGE1"));
            Assert.False(new FichierImportSrv().RecupererFichierImportParId(1).ImportOK);
            Assert.False(File.Exists(Etat.EtabEnCours.CheminEtablissement + "Export\\ExportFichier1.txt"));
        }

        [Fact]
        public void Fichier2_AchatsEnregistresEtRegles()
        {
            // The third line has an empty amount. It raises F2-C17 only, is still stored, and
            // shows as 0 in R0031.
            dsControle ds = Importer("fImpCharge2MatAchat", "101;1;05012016;20022016;1;250,00", "102;2;15032016;15042016;2;800,00", "101;2;05012016;20022016;1;");
            Assert.Equal(new[] { "F2-C17" }, Resultat.Codes(ds));
            Assert.Equal(3, Etat.BaseEtab.Selection("SELECT * FROM CHARGE2").Count);
            Assert.Equal(new[] { "250,00", "800,00", "0" }, Resultat.Rapport(ds, "R0031").Select(l => l.Split(';')[1]));
            Assert.Equal(new[] { "47", "79", "0" }, Resultat.Rapport(ds, "R003").Select(l => l.Split(';')[1]));

            ds = Importer("fImpCharge2MatAchat", "101;1;20022016;05012016;1;250,00", "102;2;15032016;15012017;2;800,00", "101;1;05012016;20022016;1;8O0,00");
            Assert.Equal(new[] { 3 }, Resultat.Lignes(ds, "F2-CG004"));
            Assert.Contains("F2-C05", Resultat.Codes(ds));
            Assert.Contains("F2-C12", Resultat.Codes(ds));
            Assert.Empty(Etat.BaseEtab.Selection("SELECT * FROM CHARGE2"));
        }

        [Fact]
        public void Fichier3_ConsommationsEnregistreesAvecExportEtRegles()
        {
            // The blank fourth line is neither reported nor stored, which leaves four CHARGE3
            // rows.
            dsControle ds = Importer("fImpCharge3Autres", "101;12;150,00;10012016;2;10;", "102;10;820,40;15032016;1;;3400892088310", "", "103;17;95,00;05012016;4;;", "101;16;60,00;05022016;2;3;");
            Assert.Empty(Resultat.Codes(ds));
            // R020 counts lines by their sixth field: 10 and 3 appear once each out of four lines
            // (25 %), and the empty value twice (50 %), shown as Non Renseigné.
            Assert.Equal(new[] { "10;25,00", "Non Renseigné;50,0", "3;25,00" }, Resultat.Rapport(ds, "R020"));
            // NumSequence follows the sequences in Jeux.Sejours. Stay 101 on 10/01 falls in
            // 05/01–31/01 (sequence 1) and on 05/02 in 01/02–20/02 (sequence 2); stays 102 and 103
            // each have a single sequence.
            Assert.Equal(new[] { 1, 1, 1, 2 }, Etat.BaseEtab.Selection("SELECT NumSequence FROM CHARGE3 ORDER BY id").Select(l => System.Convert.ToInt32(l[0])));
            Assert.Contains("SP;93531012;150,00", File.ReadAllLines(Etat.EtabEnCours.CheminEtablissement + "Export\\ExportFichier3.txt"));

            // Five refused variants, among them an act dated before stay 103 begins on 01/11/2015
            // and an amount typed with the letter O. The file is refused and CHARGE3, filled by
            // the first import, is emptied.
            ds = Importer("fImpCharge3Autres", "101;16;60,00;12012016;5;;", "103;12;80,00;15102015;1;;", "102;15;40,00;15032016;2;2;1234567", "102;12;6000,00;15032016;2;2;", "101;12;15O,00;10012016;2;10;");
            List<string> codes = Resultat.Codes(ds);
            Assert.Contains("F3-CG004", codes);
            Assert.Contains("F3-C13", codes);
            Assert.Contains("F3-C04", codes);
            Assert.Contains("F3-C22", codes);
            Assert.Contains("F3-C20", codes);
            Assert.Empty(Etat.BaseEtab.Selection("SELECT * FROM CHARGE3"));
        }

        [Fact]
        public void Fichier4_ChargesEnCompteDeTiersEtRegles()
        {
            // Only F4-C19 is raised and the three lines are stored. R005 sums amounts per type:
            // 250,00 + 6000,00 = 6250,00 for type 30.
            dsControle ds = Importer("fImpCharge4CptTiers", "101;30;250,00;10012016;1;", "102;31;120,00;20032016;2;5", "103;30;6000,00;05012016;1;");
            Assert.Equal(new[] { "F4-C19" }, Resultat.Codes(ds));
            Assert.Equal(3, Etat.BaseEtab.Selection("SELECT * FROM CHARGE4").Count);
            Assert.Equal(new[] { "6250,00", "120,00" }, Resultat.Rapport(ds, "R005").Select(l => l.Split(';')[1]));

            ds = Importer("fImpCharge4CptTiers", "101;30;0;10012016;1;", "102;31;120,00;20012017;2;5", "101;30;20,00;01012016;1;", "101;;20,00;01012016;1;", "102;31;1x0,00;20032016;2;5");
            Assert.Contains("F4-C03", Resultat.Codes(ds));
            Assert.Contains("F4-C15", Resultat.Codes(ds));
            // la date est contrôlée selon sa nature, même sans type de dépense
            Assert.Equal(new[] { 3, 4 }, Resultat.Lignes(ds, "F4-C04"));
            Assert.Contains("F4-CG004", Resultat.Codes(ds));
            Assert.Empty(Etat.BaseEtab.Selection("SELECT * FROM CHARGE4"));
        }

        [Fact]
        public void Fichier4bis_MontantsParSAEtRegles()
        {
            // R006 sums amounts per SA code: 85,00 + 120,00 + 10,00 = 215,00. F4b-C02 does not
            // stop the three rows from being stored.
            dsControle ds = Importer("fImpCharge4bis", "101;15012016;93531021;85,00", "102;25032016;93531021;120,00", "101;01012016;93531021;10,00");
            Assert.Equal(new[] { "F4b-C02" }, Resultat.Codes(ds));
            Assert.Equal(3, Etat.BaseEtab.Selection("SELECT * FROM FICHIER4B").Count);
            Assert.Equal("93531021;215,00", Assert.Single(Resultat.Rapport(ds, "R006")));

            // ABC is not an SA code of the test ARCAnH, and 25/01/2017 falls after 2016, the year
            // set in Etat.ANNEE_EN_COURS.
            ds = Importer("fImpCharge4bis", "103;10012016;ABC;50,00", "102;25012017;93531021;10,00");
            Assert.Contains("F4b-CG005", Resultat.Codes(ds));
            Assert.Contains("F4b-C08", Resultat.Codes(ds));
            Assert.Empty(Etat.BaseEtab.Selection("SELECT * FROM FICHIER4B"));
        }

        [Fact]
        public void Fichier8_UOParSAMedicoTechniqueEtRegles()
        {
            // The test ARCAnH declares 9221235 as SA_COMPTAGE_MT. Its units add up to 12 + 4 = 16,
            // and the database returns the SUM as a long.
            dsControle ds = Importer("fImpFichier8", "101;9221235;12;15012016", "102;9221235;4;20032016");
            Assert.Empty(Resultat.Codes(ds));
            Assert.Equal(new object[] { 16L }, Etat.BaseEtab.Selection("SELECT SUM(Nb_UO) FROM FICHIER8")[0].ToArray());
            Assert.Equal("16;9221235", Assert.Single(Resultat.Rapport(ds, "R019")));

            // un fichier introuvable n'est pas annoncé importé sur le résultat de l'import précédent
            ucImportFichier import = Fenetre.Champ<ucImportFichier>(_ecran, "fImpFichier8");
            import.CheminTextBox = Fichier("absent.txt");
            // The save handler is invoked right after a successful import, so that import's result
            // is still held by the control. The test expects the last message to name the missing
            // file instead.
            Fenetre.Cliquer(import, "btnEnregistrer_Click");
            Assert.Contains("introuvable", _boites.Textes.Last());

            // A zero unit count, and SA 93531011, which the test ARCAnH declares SALARIE rather
            // than SA_COMPTAGE_MT. The refused file empties FICHIER8 again.
            ds = Importer("fImpFichier8", "101;9221235;0;15012016", "102;93531011;4;20032016");
            Assert.Contains("F8-C01", Resultat.Codes(ds));
            Assert.Contains("F8-C02", Resultat.Codes(ds));
            Assert.Empty(Etat.BaseEtab.Selection("SELECT * FROM FICHIER8"));
        }

        /// <summary>
        /// Annulation de l'import d'un fichier refusé sur les trois écrans : chaque écran revoit son étape
        /// selon les fichiers qui restent à importer.
        /// </summary>
        [Fact]
        public void AnnulationDUnFichier_LEtapeDeLEcranSuitLesFichiersImportes()
        {
            // Files 5 and 6 are recorded as imported so that importing file 3 makes the _4HAD_UO
            // step valid before file 1 is refused and then cancelled.
            FichierImportSrv fichiers = new FichierImportSrv();
            EtapeSrv etapes = new EtapeSrv();
            fichiers.EnregistrerFichierImporter(5, "fichier5.txt", true, 1, 0, 0);
            fichiers.EnregistrerFichierImporter(6, "fichier6.txt", true, 1, 0, 0);
            Importer("fImpCharge3Autres", "101;12;150,00;10012016;2;10;");
            Assert.True(etapes.RecupererEtape(EnumEtape._4HAD_UO).Valide);

            // Charges au domicile : le fichier 1 refusé dévalide l'étape, son annulation la valide de nouveau
            Importer("fImpCharge1MatLoc", "101;4;05012016;20022016;1;100,00");
            Assert.False(etapes.RecupererEtape(EnumEtape._4HAD_UO).Valide);
            Assert.False(fichiers.VerifImportToutOk());
            // Cancelling empties the recorded path of file 1, and the step becomes valid again.
            Annuler(_ecran, "fImpCharge1MatLoc");
            Assert.Equal(string.Empty, fichiers.RecupererFichierImportParId(1).CheminFichier);
            Assert.True(etapes.RecupererEtape(EnumEtape._4HAD_UO).Valide);

            // Logistique : de même pour le fichier 7
            ucLogistique logistique = Fenetre.Ecran<ucLogistique>(_fenetre);
            // The two lines are identical; the test expects this import to leave FIC_LOGIST7
            // invalid until it is cancelled.
            Resultat.Importer(logistique, "fImpLogist7", Fichier("fichier7.txt"), "101;4;1", "101;4;1");
            Assert.False(etapes.RecupererEtape(EnumEtape.FIC_LOGIST7).Valide);
            Annuler(logistique, "fImpLogist7");
            Assert.True(etapes.RecupererEtape(EnumEtape.FIC_LOGIST7).Valide);

            // Suivi des intervenants : le fichier 5, obligatoire, reste à importer ; l'écran marque l'étape RapportSurvenueEvenement
            ucSuivi suivi = Fenetre.Ecran<ucSuivi>(_fenetre);
            Resultat.Importer(suivi, "fImpSuivi5", Fichier("fichier5.txt"), "101;12012016;93531021;30");
            Annuler(suivi, "fImpSuivi5");
            Assert.False(etapes.RecupererEtape(EnumEtape.SuiviIntervenant).Valide);
            Etape rapport = etapes.RecupererEtape(EnumEtape.RapportSurvenueEvenement);
            Assert.True(rapport.Visitee);
            Assert.False(rapport.Valide);
        }

        /// <summary>
        /// Invokes the cancel-button handler of the named import control, as a click would.
        /// </summary>
        private static void Annuler(Control ecran, string controle)
        {
            Fenetre.Cliquer(Fenetre.Champ<ucImportFichier>(ecran, controle), "btnAnnuler_Click");
        }

        [Fact]
        public void ExportArcanh_JointLesExportsDesFichiers1Et3()
        {
            // Files 1 and 3 each write a per-file export; the ARCAnH export button joins them.
            Importer("fImpCharge1MatLoc", "101;1;05012016;20022016;1;450,00");
            Importer("fImpCharge3Autres", "101;12;150,00;10012016;2;10;");
            string dossier = Fichier("exportArcanh");
            Directory.CreateDirectory(dossier);
            // The target folder is kept in a private field of the screen, so reflection points the
            // export at the test folder. ReponseDialogue OK answers the other modal window the
            // button opens.
            typeof(ucChargesDomicile).GetField("_repExportArcanh", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_ecran, dossier);
            _boites.ReponseDialogue = DialogResult.OK;

            Fenetre.Cliquer(_ecran, "btExportArcanh_Click");

            string export = Path.Combine(dossier, "ExportArcanh_Phase6_HAD.txt");
            Assert.Contains("Le fichier " + export + " a été généré avec succès", _boites.Tout);
            // File 1's line comes before file 3's, and the same content is written to
            // <FINESS>.2016.enchad.export_phase6 in the PMSI folder.
            Assert.Equal(new[] { "ALMMTL;93531012;450,00", "SP;93531012;150,00" }, File.ReadAllLines(export));
            Assert.Equal(File.ReadAllLines(export),
                         File.ReadAllLines(Etat.EtabEnCours.CheminEtablissement + "PMSI/" + Jeux.FINESS + ".2016.enchad.export_phase6"));
        }
    }

    /// <summary>
    /// Kept separate because it needs an EX_DG establishment with no identification choice made,
    /// unlike the shared constructor of ChargesTests.
    /// </summary>
    public class ChargesExDGTests : TestAramis
    {
        [Fact]
        public void Fichiers4Et4bis_FermesAUnEtablissementExDG()
        {
            DemarrerProgramme();
            Jeux.ImporterArcanhEtPmsi(Dossier, "EX_DG");
            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                ucChargesDomicile ecran = Fenetre.Ecran<ucChargesDomicile>(fenetre);
                // For an ex-DG establishment, the controls of files 4 and 4 bis are disabled while
                // file 1 stays available.
                Assert.False(Fenetre.Champ<ucImportFichier>(ecran, "fImpCharge4CptTiers").Enabled);
                Assert.False(Fenetre.Champ<ucImportFichier>(ecran, "fImpCharge4bis").Enabled);
                Assert.True(Fenetre.Champ<ucImportFichier>(ecran, "fImpCharge1MatLoc").Enabled);
                // ChoisirNumeroPmsi is not called here, and the test expects a message naming the
                // Identifiant séjour screen.
                Assert.Contains("Identifiant séjour", boites.Tout);
            }
        }
    }
}
