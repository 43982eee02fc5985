/*
 * Tests the Identifiant séjour screen and the file checks behind it for an ex-DG establishment,
 * whose stays carry 9-character PMSI numbers. File 0 maps each PMSI number to an administrative
 * number. A correct file fills CORRESP_SEJOUR, records the NumAdmin choice and validates the step;
 * an unknown stay, a duplicate or a missing delimiter rejects it. Other tests cover the
 * PMSI-number choice, the field checks of ControlerSrv reached through a small subclass, and how
 * FichierImportSrv decides that every required file has been imported.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    public class IdentificationSejourTests : TestAramis
    {
        /// <summary>
        /// Each test gets a fresh folder with ARCAnH and PMSI imported as EX_DG, so identifiers are
        /// 9 characters long, for example 000000101.
        /// </summary>
        public IdentificationSejourTests()
        {
            DemarrerProgramme();
            Jeux.ImporterArcanhEtPmsi(Dossier, "EX_DG");
        }

        /// <summary>
        /// The radio button is set before the click so the save handler sees the
        /// administrative-number choice; the path goes into the ifIdentSej import control.
        /// </summary>
        private static ucIdentificationSejour NumeroAdministratif(frmAramis fenetre, string fichier0)
        {
            ucIdentificationSejour ecran = Fenetre.Ecran<ucIdentificationSejour>(fenetre);
            Fenetre.Champ<RadioButton>(ecran, "rdbNumeroAdministratif").Checked = true;
            Fenetre.Champ<ucImportFichier>(ecran, "ifIdentSej").CheminTextBox = fichier0;
            Fenetre.Cliquer(ecran, "btnEnregistrer_Click");
            return ecran;
        }

        /// <summary>
        /// Reads the first column, the error code, of each synthesis row stored for the given file
        /// id.
        /// </summary>
        private static List<string> Codes(int idFichier)
        {
            return new ErreurSrv().RecupererListeErreurSynthese(idFichier).Select(erreur => (string)erreur[0]).ToList();
        }

        [Fact]
        public void Fichier0_RemplitLaCorrespondanceEtLesSejoursSontTrouvesParNumeroAdministratif()
        {
            // Each line is PMSI number;administrative number for one of the three stays of the
            // test archive.
            File.WriteAllText(Fichier("fichier0.txt"), "000000101;A2016-0001\n000000102;A2016-0002\n000000103;A2015-0871\n");
            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                ucIdentificationSejour ecran = NumeroAdministratif(fenetre, Fichier("fichier0.txt"));
                Assert.Empty(boites.Textes);
                Assert.Equal("Rapport d'erreurs : 0 erreur(s) bloquante(s), 0 erreur(s) non bloquante(s)",
                             Fenetre.Champ<ucImportFichier>(ecran, "ifIdentSej").TitrelkbRapport);
            }

            Assert.Equal(3, Etat.BaseEtab.Selection("SELECT * FROM CORRESP_SEJOUR").Count);
            Assert.Equal(TypeIdentSejour.NumAdmin, new EtablissementSrv().RecupererEtabEnCours().IdentSej);
            Assert.True(new EtapeSrv().RecupererEtape(EnumEtape.IdentificationSejour).Valide);
            // After the mapping, RPSS records are found by administrative number and carry the
            // PMSI number in NumsejourHAD; the PMSI number alone finds nothing.
            Assert.Equal("000000101", new RPSSSrv().ObtenirRpssParId("A2016-0001")[0].NumsejourHAD);
            Assert.Empty(new RPSSSrv().ObtenirRpssParId("000000101"));
            Assert.True(new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurFichier0.html").Exists);
        }

        [Fact]
        public void Fichier0_SejourInconnuEtDoublon_BloquentEtNeLaissentPasDeTable()
        {
            File.WriteAllText(Fichier("fichier0.txt"), "000000101;A2016-0001\n000000102;A2016-0002\n000000999;A2016-0099\n000000102;A2016-0003\n");
            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                ucIdentificationSejour ecran = NumeroAdministratif(fenetre, Fichier("fichier0.txt"));
                ucImportFichier import = Fenetre.Champ<ucImportFichier>(ecran, "ifIdentSej");
                Assert.Equal("Rapport d'erreurs : 2 erreur(s) bloquante(s), 1 erreur(s) non bloquante(s)", import.TitrelkbRapport);
                Assert.Equal(System.Drawing.Color.Red, import.LkbRapportColor);
            }

            // The refused file leaves no CORRESP_SEJOUR table at all, not merely an empty one.
            Assert.Equal(new[] { "CG007", "F0-C02", "F0-C04" }, Codes(0));
            Assert.False(Etat.BaseEtab.VerificationTableExist("CORRESP_SEJOUR"));
            Assert.False(new EtapeSrv().RecupererEtape(EnumEtape.IdentificationSejour).Valide);
            string[] erreurs = File.ReadAllLines(Etat.EtabEnCours.CheminFichiers + "ErreurFichier0.csv");
            Assert.Contains(erreurs, ligne => ligne.StartsWith("3;CG007;") && ligne.EndsWith("000000999;A2016-0099"));

            // Une ligne en erreur avant la dernière ligne, valide ; une ligne sans délimiteur
            File.WriteAllText(Fichier("fichier0.txt"), "000000999;A2016-0099\n000000103\n000000101;A2016-0001\n");
            new Fichier0_Srv().ControleFichierIdentificationSejour(Fichier("fichier0.txt"));
            Assert.False(new FichierImportSrv().RecupererFichierImportParId(0).ImportOK);
            // The detail line reads: line number, code, quoted message, Oui for blocking, and the
            // raw line.
            Assert.Contains("2;CG001;\"Le délimiteur « ; » est absent de la ligne\";Oui;000000103",
                            File.ReadAllLines(Etat.EtabEnCours.CheminFichiers + "ErreurFichier0.csv"));
        }

        [Fact]
        public void ChoixDuNumeroPMSI_EstEnregistreEtValideLEtape()
        {
            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                ucIdentificationSejour ecran = Fenetre.Ecran<ucIdentificationSejour>(fenetre);
                // Saving with the PMSI-number choice gives a confirmation message.
                Fenetre.Champ<RadioButton>(ecran, "rdbNumeroSejour").Checked = true;
                Fenetre.Cliquer(ecran, "btnEnregistrer_Click");
                Assert.Equal("Enregistrement effectué.", boites.Textes.Last());

                // Saving again with nothing checked shows a prompt and keeps the Sejour choice
                // already stored, as checked after the window closes.
                Fenetre.Champ<RadioButton>(ecran, "rdbNumeroSejour").Checked = false;
                Fenetre.Cliquer(ecran, "btnEnregistrer_Click");
                Assert.Contains("Vous devez sélectionner un choix d'identification du séjour", boites.Textes.Last());
            }
            Assert.Equal(TypeIdentSejour.Sejour, new EtablissementSrv().RecupererEtabEnCours().IdentSej);
            Assert.True(new EtapeSrv().RecupererEtape(EnumEtape.IdentificationSejour).Valide);
            // With the PMSI-number choice, records are looked up by the PMSI number itself; two
            // are expected for stay 101.
            Assert.Equal(2, new RPSSSrv().ObtenirRpssParId("000000101").Count);
        }

        /// <summary>Contrôles de champs des fichiers, tels que les services de contrôle les appellent.</summary>
        private class Controles : ControlerSrv
        {
            /// <summary>
            /// Each method only forwards to a protected check inherited from ControlerSrv so the
            /// test can call it.
            /// </summary>
            public bool Date(string champ) { return controlDate(champ); }
            public bool Decimal(string champ) { return controlDecimal(champ); }
            public bool Entier(string champ) { return controlInteger(champ); }
            public bool Delimiteur(string ligne) { return controledelimiteur(ligne); }
            public bool NombreChamps(string ligne, int nombre) { return controleNombreChamp(ligne, nombre); }
            public bool CodeSA(string champ) { return controlFormatSa(champ); }
        }

        [Fact]
        public void ControlesDesChamps()
        {
            Controles controles = new Controles();
            // Dates are eight digits, DDMMYYYY, checked against the real calendar: 29/02/2016
            // exists in a leap year, 30/02 does not, and seven-digit or dashed forms fail.
            Assert.True(controles.Date("29022016"));
            Assert.False(controles.Date("30022016"));
            Assert.False(controles.Date("2016-02-01"));
            Assert.False(controles.Date("1022016"));
            // Decimals take a comma; a point or a letter fails, and an empty field is accepted.
            Assert.True(controles.Decimal("125,50"));
            Assert.False(controles.Decimal("125.50"));
            Assert.False(controles.Decimal("12a"));
            Assert.True(controles.Decimal(string.Empty));
            Assert.False(controles.Entier("3,5"));
            Assert.True(controles.Delimiteur("a;b"));
            Assert.False(controles.Delimiteur("a,b"));
            // An empty field still counts, so a;b;;d has four fields.
            Assert.True(controles.NombreChamps("a;b;;d", 4));
            Assert.False(controles.NombreChamps("a;b;c", 4));
            // A code with letters and a space fails, and so does an empty string.
            Assert.True(controles.CodeSA("923902012"));
            Assert.False(controles.CodeSA("SA 12"));
            Assert.False(controles.CodeSA(string.Empty));
        }

        [Fact]
        public void VerifImportToutOk_FichierObligatoireManquantOuErreurBloquante()
        {
            // For this ex-DG establishment, files 5 and 6 are mandatory, and with nothing imported
            // the files still to import are 3, 5 and 6.
            FichierImportSrv fichiers = new FichierImportSrv();
            Assert.True(fichiers.Fic5_HAD_Obligatoire());
            Assert.True(fichiers.Fic6_HAD_Obligatoire());
            Assert.Equal(new[] { 3, 5, 6 }, fichiers.RecupererListeFichierAImporter().Select(f => f.Id));
            Assert.False(fichiers.VerifImportToutOk());

            foreach (int id in new[] { 3, 5, 6 })
            {
                // Recording each of them as imported makes the overall check pass.
                fichiers.EnregistrerFichierImporter(id, "fichier" + id + ".txt", true, 10, 0, 0);
            }
            Assert.True(fichiers.VerifImportToutOk());

            // Recording file 1 as not imported puts it alone on the to-import list and makes the
            // check fail again.
            fichiers.EnregistrerFichierImporter(1, "fichier1.txt", false, 10, 2, 0);
            Assert.Equal(1, Assert.Single(fichiers.RecupererListeFichierAImporter()).Id);
            Assert.False(fichiers.VerifImportToutOk());
        }
    }
}
