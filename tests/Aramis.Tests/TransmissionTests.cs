/*
 * Checks output files, export and transmission for an ex-OQN establishment outside the test
 * period. The constructor imports ARCAnH and PMSI, sets the PMSI signature and writes a platform
 * file with that same signature. It then loads files 1 and 5 through their services, not through
 * the screens. Output files are generated under names ending in FINESS.2016.enchad plus an
 * extension, and Sortie picks one of them by that suffix. The export and transmission tests reach
 * the same outputs through the ucTransmission buttons and check the zip that is produced.
 */
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    /// <summary>
    /// Fichiers de sortie, export et transmission d'un établissement ex-OQN (privé) dont les séjours PMSI 101 à 103
    /// de la période M12 sont importés, avec les fichiers 1 et 5 ; la plateforme connaît la même archive PMSI.
    /// </summary>
    public class TransmissionTests : TestAramis
    {
        /// <summary>
        /// Shared by the establishment and the platform file, so the signatures match unless a test
        /// rewrites the platform file.
        /// </summary>
        private const string SIGNATURE_PMSI = "AB12CD34";

        public TransmissionTests()
        {
            DemarrerProgramme();
            Jeux.ImporterArcanhEtPmsi(Dossier, "EX_OQN");
            Etat.EtabEnCours.PeriodeModeTest = false;
            Etat.EtabEnCours.SignaturePmsi = SIGNATURE_PMSI;
            Jeux.ChoisirNumeroPmsi();
            Plateforme(SIGNATURE_PMSI);
            new ParamSrv().EnregistrerDossierPlateforme(Fichier("plateforme"));

            // Files 1 and 5 are checked and loaded by their services, without going through the
            // screens.
            File.WriteAllLines(Fichier("fichier1.txt"), new[] { "101;1;05012016;20022016;1;450,00", "102;2;10032016;30062016;2;1200,50" });
            new Fichier1_Srv().ControleFichierCharge1(Fichier("fichier1.txt"));
            // The 500-minute line is loaded as well; it shows up below in sejmin and among the
            // file 5 errors of the summary.
            File.WriteAllLines(Fichier("fichier5.txt"), new[] { "101;10012016;93531011;45", "102;15032016;93531012;60", "101;12022016;93531012;500" });
            new Fichier5_Srv().ControleFichierSuivi5(Fichier("fichier5.txt"));
        }

        /// <summary>La plateforme connaît une archive PMSI M12 de l'établissement géographique, de cette signature.</summary>
        private void Plateforme(string signature)
        {
            Directory.CreateDirectory(Fichier("plateforme"));
            File.WriteAllText(Path.Combine(Fichier("plateforme"), Jeux.FINESS_GEO + ".2016.12.txt"), Jeux.FINESS_GEO + ".2016.12.20170120;" + signature);
        }

        /// <summary>
        /// Single throws if no output file, or more than one, ends with the suffix, so each
        /// extension must map to exactly one file.
        /// </summary>
        private static string Sortie(ArrayList fichiers, string extension)
        {
            return fichiers.Cast<string>().Single(fichier => fichier.EndsWith(Jeux.FINESS + ".2016.enchad" + extension));
        }

        [Fact]
        public void FichiersDeSortie_LignesDesSejoursEtDesFichiersImportes()
        {
            File.WriteAllLines(Fichier("fichier2.txt"), new[] { "101;1;05012016;20022016;1;80,25" });
            new Fichier2_Srv().ControleFichierCharge2(Fichier("fichier2.txt"));
            ArrayList fichiers = new FicSortieSrv().GenererFichiersSortie("SIGNATURE-LOGICIEL", SIGNATURE_PMSI);

            // Stays 101 to 103 become 00001 to 00003; stay 1 is split into two sequences at the
            // end of January, and stay 2 has no exit date.
            Assert.Equal(new[] { "00001;1;05012016;20022016;05012016;31012016", "00001;2;05012016;20022016;01022016;20022016",
                                 "00002;1;10032016;;10032016;", "00003;1;01112015;15012016;01112015;15012016" },
                         File.ReadAllLines(Sortie(fichiers, ".daterapss")));
            // Decimal commas become points and trailing zeros are dropped: 450,00 gives 450 and
            // 1200,50 gives 1200.5.
            Assert.Equal(new[] { "00001;1;05012016;20022016;1;450", "00002;2;10032016;30062016;2;1200.5" }, File.ReadAllLines(Sortie(fichiers, ".sejmatloc")));
            Assert.Equal(new[] { "00001;1;05012016;20022016;1;80.25" }, File.ReadAllLines(Sortie(fichiers, ".sejmat2")));
            // Lines keep the order of file 5; the two lines of stay 00001 carry sequence numbers 1
            // and 2.
            Assert.Equal(new[] { "00001;1;10012016;93531011;45", "00002;1;15032016;93531012;60", "00001;2;12022016;93531012;500" },
                         File.ReadAllLines(Sortie(fichiers, ".sejmin")));
            Assert.Empty(File.ReadAllLines(Sortie(fichiers, ".sejcd")));
            // The second line of verpmsi holds the period, the application version, both
            // signatures and 1.
            Assert.Equal("M12;" + Application.ProductVersion + ";SIGNATURE-LOGICIEL;" + SIGNATURE_PMSI + ";1", File.ReadAllLines(Sortie(fichiers, ".verpmsi"))[1]);
            Assert.Contains("RAPSS", File.ReadAllText(Sortie(fichiers, ".rapss")));
            string synthese = File.ReadAllText(Sortie(fichiers, ".18erraramis.html"));
            Assert.Contains("Fichier 5", synthese);
            Assert.Contains("F5-C10", synthese);
            // The summary reports F5-C10 for file 5, with a rate of 33,33 %, which matches one
            // line in the three of that file.
            Assert.Contains("33,33 %", synthese);
        }

        [Fact]
        public void Export_ArchiveDesFichiersDeSortieDansLeDossierChoisi()
        {
            // The export folder is saved on the establishment and created beforehand; the dialog
            // is answered OK.
            Etat.EtabEnCours.RepSauvegarde = Fichier("export");
            new EtablissementSrv().Enregistrer(Etat.EtabEnCours);
            Directory.CreateDirectory(Etat.EtabEnCours.RepSauvegarde);
            using (BoitesMessage boites = new BoitesMessage { ReponseDialogue = DialogResult.OK })
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                Fenetre.Cliquer(Fenetre.Ecran<ucTransmission>(fenetre), "btnExporter_Click");
                Assert.Contains("L'archive " + Jeux.FINESS + ".2016.enchad.zip a été générée dans le dossier", boites.Tout);
            }

            using (ZipArchive archive = ZipFile.OpenRead(Path.Combine(Fichier("export"), Jeux.FINESS + ".2016.enchad.zip")))
            {
                Assert.Contains(Jeux.FINESS + ".2016.enchad.verpmsi", archive.Entries.Select(entree => entree.Name));
                using (StreamReader sejmatloc = new StreamReader(archive.GetEntry(Jeux.FINESS + ".2016.enchad.sejmatloc").Open()))
                {
                    // The archive's sejmatloc is the same content as the generated output file.
                    Assert.StartsWith("00001;1;05012016;20022016;1;450", sejmatloc.ReadToEnd());
                }
            }
        }

        [Fact]
        public void Transmission_LArchiveArriveSurLaPlateforme()
        {
            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                Fenetre.Cliquer(Fenetre.Ecran<ucTransmission>(fenetre), "btnTransmettre_Click");
                Assert.Contains("L'archive " + Jeux.FINESS + ".2016.enchad.zip a été transmise sur la plateforme", boites.Tout);
            }
            // A transmitted archive lands in the platform's recus subfolder.
            string recue = Path.Combine(Fichier("plateforme"), "recus", Jeux.FINESS + ".2016.enchad.zip");
            using (ZipArchive archive = ZipFile.OpenRead(recue))
            {
                Assert.Contains(Jeux.FINESS + ".2016.enchad.sejmin", archive.Entries.Select(entree => entree.Name));
            }
            Assert.True(new EtapeSrv().RecupererEtape(EnumEtape.TransmissionBase).Valide);
        }

        [Fact]
        public void TransmissionRefusee_SignaturePmsiDifferenteOuPeriodeDeTest()
        {
            // The platform now holds a different signature, so the PMSI archives must be
            // reimported first.
            Plateforme("FF00FF00");
            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                ucTransmission ecran = Fenetre.Ecran<ucTransmission>(fenetre);
                Fenetre.Cliquer(ecran, "btnTransmettre_Click");
                Assert.Contains("Veuillez réimporter vos archives PMSI", boites.Textes.Last());

                // With matching data but a test period, transmission is still refused.
                Etat.EtabEnCours.PeriodeModeTest = true;
                Fenetre.Cliquer(ecran, "btnTransmettre_Click");
                Assert.Contains("la transmission sur la plateforme n'est pas autorisée", boites.Textes.Last());
            }
            // Neither refusal creates the recus folder.
            Assert.False(Directory.Exists(Path.Combine(Fichier("plateforme"), "recus")));
        }
    }
}
