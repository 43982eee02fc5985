/*
 * Drives the ePMSI import screen end to end for an ex-DG establishment whose ARCAnH step is
 * already validated. Each test builds PMSI archives or a platform folder on disk, opens the main
 * window, fills the import screen through Importer and checks two things: the captured messages,
 * and what was written to the database or the establishment. The period combo indices, the backup
 * folder and the access code are set before the import click. Because several tests import more
 * than once in the same window, each call rewrites every field.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    public class PmsiTests : TestAramis
    {
        /// <summary>
        /// Positions in the cbxPeriode combo, used as SelectedIndex: 0 selects M12, 1 selects M00
        /// and 2 selects the test period.
        /// </summary>
        private const int M12 = 0, M00 = 1, PERIODE_TEST = 2;

        /// <summary>
        /// Every test starts from a running program whose ARCAnH archive is imported and whose
        /// ARCANH step is validated.
        /// </summary>
        public PmsiTests()
        {
            DemarrerProgramme();
            new ImporterArcanhHADSrv().ImportArcanHHAD(Jeux.Arcanh(Fichier("arcanh.zip"), "EX_DG"));
            new EtapeSrv().ValiderEtape(EnumEtape.ARCANH);
        }

        /// <summary>Import par l'écran : période, dossier de sauvegarde, Enregistrer.</summary>
        private static void Importer(frmAramis fenetre, int periode, string sauvegarde, string codeAcces = "")
        {
            ucImportationEPmsi ecran = Fenetre.Ecran<ucImportationEPmsi>(fenetre);
            Fenetre.Champ<ComboBox>(ecran, "cbxPeriode").SelectedIndex = periode;
            Fenetre.Champ<TextBox>(ecran, "txtRepSauvegarde").Text = sauvegarde;
            Fenetre.Champ<TextBox>(ecran, "txtCodeAcces").Text = codeAcces;
            // The click handler is invoked by name, so the import runs after all three fields are
            // set.
            Fenetre.Cliquer(ecran, "btnImporter_Click");
        }

        /// <summary>
        /// Loads every row of the table and counts the list, which is enough for the small test
        /// data sets.
        /// </summary>
        private static int Compter(string table)
        {
            return Etat.BaseEtab.Selection("SELECT * FROM " + table).Count;
        }

        [Fact]
        public void PeriodeDeTest_ChargeRpssEtTraPuisMontreLesAnomalies()
        {
            // One archive in the backup folder, named after the geographic FINESS with period
            // 2016.12, built with RPSS and TRA.
            Jeux.ArchivePmsi(Fichier("sauvegarde"), Jeux.FINESS_GEO + ".2016.12.20170115", 12, 9);
            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                Importer(fenetre, PERIODE_TEST, Fichier("sauvegarde"));

                Assert.Contains("L'import est correctement effectué", boites.Tout);
                Assert.Contains("Des anomalies non bloquantes ont été détectées", boites.Tout);
                Assert.Contains("frmReportView", boites.Tout);
                Assert.True(new EtapeSrv().RecupererEtape(EnumEtape.ImportPMSI).Valide);
            }

            Assert.Equal(3, Compter("RPSS"));
            Assert.Equal(4, Compter("TRA"));
            Etablissement etab = new EtablissementSrv().RecupererEtabEnCours();
            Assert.Equal(true, etab.PeriodeModeTest);
            Assert.Equal(2016, etab.PeriodeAnnee);

            // Stay identification must be set to Sejour before the lookup, which uses the
            // nine-character stay number 000000101.
            Etat.EtabEnCours.IdentSej = TypeIdentSejour.Sejour;
            List<RPSS> sequences = new RPSSSrv().ObtenirRpssParId("000000101");
            // Sequence numbers are left-padded to four characters before comparing, so both "1"
            // and "0001" match.
            Assert.Equal(new[] { "0001", "0002" }, sequences.Select(s => s.NumSequence.PadLeft(4, '0')));
            Assert.Equal(new System.DateTime(2016, 2, 20), sequences[0].DateSortieSejour);
            // Stay 102 has no exit date, which reads back as DateTime.MaxValue.
            Assert.Equal(System.DateTime.MaxValue, new RPSSSrv().ObtenirRpssParId("000000102")[0].DateSortieSejour);

            // The LEG report of the 2016 test period is written to disk during the import.
            Assert.True(new LEGSrv(new Periode("", 0, 2016, true)).NomFichierRapport.Exists);
        }

        [Fact]
        public void DeuxSitesGeographiques_LesAnomaliesDuPremierSontMontrees()
        {
            // A second geographic site, declared with the first in a hand-built ARCAnH file that
            // replaces the constructor's import.
            const string autreSite = "750000035";
            new ImporterArcanhHADSrv().ImportArcanHHAD(Jeux.Zip(Fichier("deux_sites.zip"), "arcanh_had.txt",
                "ETAB;" + Jeux.FINESS + ";HAD Exemple;EX_DG;2016\nGEO;" + Jeux.FINESS_GEO + "\nGEO;" + autreSite + "\n"));
            new EtapeSrv().ValiderEtape(EnumEtape.ARCANH);
            Jeux.ArchivePmsi(Fichier("sauvegarde"), Jeux.FINESS_GEO + ".2016.12.20170115", 12, 9);
            string archive = Path.Combine(Fichier("sauvegarde"), autreSite + ".2016.12.20170116.");
            // The second site's archive pair holds empty RPSS, TRA and LEG files; the anomalies
            // shown must still be those of the first site.
            Jeux.Zip(archive + "in.zip", autreSite + ".2016.12.rpss.txt", "");
            Jeux.Zip(archive + "out.zip", new Dictionary<string, string> { { autreSite + ".2016.12.tra", "" }, { autreSite + ".2016.12.leg", "" } });

            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                Importer(fenetre, PERIODE_TEST, Fichier("sauvegarde"));
                Assert.Contains("Des anomalies non bloquantes ont été détectées", boites.Tout);
                Assert.Contains("frmReportView", boites.Tout);
            }
        }

        [Fact]
        public void M12_ImporteLArchiveQueDesigneLaPlateforme()
        {
            string plateforme = Fichier("plateforme");
            Directory.CreateDirectory(plateforme);
            // The platform file for M12 names the 20170120 archive and gives its signature after
            // the semicolon.
            File.WriteAllText(Path.Combine(plateforme, Jeux.FINESS_GEO + ".2016.12.txt"), Jeux.FINESS_GEO + ".2016.12.20170120;5F3A9C2E");
            new ParamSrv().EnregistrerDossierPlateforme(plateforme);
            // The older archive has no TRA, so finding 4 TRA rows below shows that the archive
            // named by the platform was read.
            Jeux.ArchivePmsi(Fichier("sauvegarde"), Jeux.FINESS_GEO + ".2016.12.20170115", 12, 9, avecTra: false);
            Jeux.ArchivePmsi(Fichier("sauvegarde"), Jeux.FINESS_GEO + ".2016.12.20170120", 12, 9);

            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                Importer(fenetre, M12, Fichier("sauvegarde"));
                Assert.Contains("L'import est correctement effectué", boites.Tout);
            }

            Etablissement etab = new EtablissementSrv().RecupererEtabEnCours();
            Assert.Equal("5F3A9C2E", etab.SignaturePmsi);
            Assert.Equal(12, etab.PeriodeMois);
            Assert.Equal(false, etab.PeriodeModeTest);
            Assert.Equal(4, Compter("TRA"));
        }

        [Fact]
        public void ImportRefuse_PlateformeInjoignableCodeM00ArchiveSansRpss()
        {
            // This archive has no RPSS at all; every rejection below uses it.
            Jeux.ArchivePmsi(Fichier("sansRpss"), Jeux.FINESS_GEO + ".2016.12.20170115", 12, 9, avecRpss: false);
            string plateforme = Fichier("plateforme");
            Directory.CreateDirectory(plateforme);
            // The platform file is named for period 0 and points at an archive absent from the
            // folder.
            File.WriteAllText(Path.Combine(plateforme, Jeux.FINESS_GEO + ".2016.0.txt"), Jeux.FINESS_GEO + ".2016.12.20170301;9B8D7E6F");

            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                // The platform folder is not yet recorded, so loading the PMSI info fails and the
                // M12 import reports the server unreachable.
                Assert.False(new ImporterSrv().ChargerInfoPMSI(new Periode("M12", 12, 2016, false)));
                Importer(fenetre, M12, Fichier("sansRpss"));
                Assert.Equal("Connexion impossible au serveur ePMSI", boites.Titres.Last());

                // The platform must be recorded before the M00 attempt; otherwise that import
                // would fail on the connection, not on the code.
                new ParamSrv().EnregistrerDossierPlateforme(plateforme);
                Importer(fenetre, M00, Fichier("sansRpss"), "0123456789");
                Assert.Equal("Code M0 erroné", boites.Titres.Last());

                // The test period needs no platform; the import is rejected because the RPSS file
                // is missing.
                Importer(fenetre, PERIODE_TEST, Fichier("sansRpss"));
                Assert.Contains("Le fichier RPSS", boites.Textes.Last());
                Assert.False(new EtapeSrv().RecupererEtape(EnumEtape.ImportPMSI).Valide);
                // A rejected import leaves the step unvalidated and the import folder empty.
                Assert.Equal(string.Empty, new EtablissementSrv().RecupererEtabEnCours().RepImportPMSI);
            }
        }

        [Fact]
        public void FichiersDeTest_EcritsPourLesSejoursImportes()
        {
            Jeux.ArchivePmsi(Fichier("sauvegarde"), Jeux.FINESS_GEO + ".2016.12.20170115", 12, 9);
            const string dossierTest = @"D:\Projets\Encc\had\Tests aramis 2011\";
            // fichier 6 d'une campagne précédente que l'outil reprend
            File.WriteAllText(Fichier(dossierTest + "030780118.2010.12.enchad.sejlib2"), "00001;0001;05012010;93531021;120.50;3\n");
            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                Importer(fenetre, PERIODE_TEST, Fichier("sauvegarde"));
                // Test files can only be written after a successful import; the tool ends with a
                // "FIN" message.
                Fenetre.Cliquer(Fenetre.Ecran<ucImportationEPmsi>(fenetre), "btnFicTes_Click");
                Assert.Equal("FIN", boites.Textes.Last());
            }

            string sortie = Fichier(dossierTest + Jeux.FINESS + @"\Ident_num_sej\");
            // All eight files must exist and be non-empty; the file name is passed as the
            // assertion message so a failure names the file.
            foreach (string fichier in new[] { "fic1.txt", "fic2.txt", "fic3.txt", "fic4bis.txt", "fic5.txt", "fic6_sc2.txt", "fic7.txt", "fic8.txt" })
            {
                Assert.True(new FileInfo(sortie + fichier).Length > 0, fichier);
            }
            // Stays are written with their nine-character PMSI number.
            Assert.StartsWith("000000101;", File.ReadAllLines(sortie + "fic1.txt")[0]);
        }
    }
}
