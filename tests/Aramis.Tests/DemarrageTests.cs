/*
 * Checks program start-up and step bookkeeping. It covers opening the main window from the
 * embedded menu, the refusal to start when stored data is newer than the software, the install
 * signature produced by calcsign and checked by Program.Main, the stop on an unreadable database,
 * and the prerequisite and invalidation rules of EtapeSrv. Start-up paths run Program.Main inside
 * the test AppDomain through ExecuteAssembly, while the signature is computed by a separate mono
 * process in a copy of the installation. Each test counts the boxes that BoitesMessage closes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    public class DemarrageTests : TestAramis
    {
        /// <summary>
        /// Finds trvMenu anywhere in the window's control tree and takes the first match.
        /// </summary>
        private static TreeView Menu(Form fenetre)
        {
            return (TreeView)fenetre.Controls.Find("trvMenu", true)[0];
        }

        [Fact]
        public void Demarrage_OuvreLaBaseEtAfficheUnNoeudParEcran()
        {
            DemarrerProgramme();
            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = new frmAramis(Quatevia.ENCC.Aramis.Properties.Resources.Menu))
            {
                // Expects seven top-level nodes in menu order. The stored software version must
                // equal the entry-assembly version set up by DemarrerProgramme, and no box may be
                // shown.
                Assert.Equal(new[] { "Import du paramétrage ARCAnH", "Import des données PMSI", "Identifiant séjour",
                                     "Suivi des charges au domicile et consommation d'UO", "Suivi des intervenants",
                                     "Logistique dédiée au patient", "Transmission vers la plateforme" },
                             Menu(fenetre).Nodes.Cast<TreeNode>().Select(noeud => noeud.Text));
                Assert.Equal(Assembly.GetEntryAssembly().GetName().Version.ToString(), new ParamSrv().ObtenirVersionLogiciel());
                Assert.True(Etat.BaseEtab.VerificationTableExist("ETAPE"));
                Assert.Empty(boites.Textes);
            }
        }

        [Fact]
        public void DonneesPlusRecentesQueLeLogiciel_ArretentLeDemarrage()
        {
            DemarrerProgramme();
            // A stored version of 9999.0.0.0 is newer than the running build. The constructor may
            // either throw ObjectDisposedException or return a disposed form, and both outcomes
            // are accepted.
            new ParamSrv().EnregistrerVersionLogiciel("9999.0.0.0");
            using (BoitesMessage boites = new BoitesMessage())
            {
                frmAramis fenetre = null;
                try
                {
                    fenetre = new frmAramis(Quatevia.ENCC.Aramis.Properties.Resources.Menu);
                }
                catch (ObjectDisposedException)
                {
                }
                Assert.True(fenetre == null || fenetre.IsDisposed);
                Assert.Contains("La version de vos données est plus récente que la version du logiciel", boites.Tout);
                // The refused start must leave the stored version untouched.
                Assert.Equal("9999.0.0.0", new ParamSrv().ObtenirVersionLogiciel());
            }
        }

        [Fact]
        public void Calcsign_SignatureSuitLesFichiersInstalles()
        {
            // The copy receives every file matching Aramis_HAD.exe*, which includes the .config
            // file edited below, plus the System.*.dll assemblies. mono then runs the program out
            // of process with the copy as its working directory.
            string installation = Fichier("installation");
            Directory.CreateDirectory(installation);
            foreach (string fichier in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Aramis_HAD.exe*"))
            {
                File.Copy(fichier, Path.Combine(installation, Path.GetFileName(fichier)));
            }
            foreach (string fichier in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "System.*.dll"))
            {
                File.Copy(fichier, Path.Combine(installation, Path.GetFileName(fichier)));
            }
            Func<string> calcsign = () =>
            {
                ProcessStartInfo demarrage = new ProcessStartInfo("mono", "Aramis_HAD.exe calcsign") { WorkingDirectory = installation, UseShellExecute = false };
                using (Process programme = Process.Start(demarrage))
                {
                    programme.WaitForExit();
                    Assert.Equal(0, programme.ExitCode);
                }
                // calcsign writes aramis.sig into the working directory; surrounding whitespace is
                // trimmed before comparing.
                return File.ReadAllText(Path.Combine(installation, "aramis.sig")).Trim();
            };

            // Two runs over unchanged files give the same signature. Appending a comment to the
            // config changes it, so the config is part of what is signed.
            string signature = calcsign();
            Assert.Equal(signature, calcsign());
            File.AppendAllText(Path.Combine(installation, "Aramis_HAD.exe.config"), "<!-- modifié -->");
            Assert.NotEqual(signature, calcsign());
        }

        [Fact]
        public void SignatureDifferente_RefuseLeDemarrage()
        {
            DemarrerProgramme();
            // Replaces the installed signature so that Program.Main, run without arguments, finds
            // a mismatch and shows a single box titled Problème d'installation.
            string signature = Path.Combine(Etat.CheminApplication, "aramis.sig");
            string attendue = File.ReadAllText(signature);
            File.WriteAllText(signature, "signature d'une autre installation\n");
            try
            {
                using (BoitesMessage boites = new BoitesMessage())
                {
                    AppDomain.CurrentDomain.ExecuteAssembly(typeof(frmAramis).Assembly.Location, new string[0]);
                    Assert.Equal("Problème d'installation", Assert.Single(boites.Titres));
                }
            }
            finally
            {
                // Program.Main laisse le fichier de signature ouvert quand il refuse de démarrer
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // Restores the original signature for the tests that start the program again later
                // in this process.
                File.WriteAllText(signature, attendue);
            }
        }

        [Fact]
        public void BaseIllisible_LeDemarrageDitPourquoiIlSArrete()
        {
            DemarrerProgramme();
            // Overwrites the database file with plain text; start-up is expected to stop with
            // exactly one box titled Fermeture de l'application.
            File.WriteAllText(Etat.BaseEtab.CheminBase, "pas une base SQLite");
            using (BoitesMessage boites = new BoitesMessage())
            {
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(frmAramis).Assembly.Location, new string[0]);
                Assert.Equal("Fermeture de l'application", Assert.Single(boites.Titres));
            }
        }

        [Fact]
        public void Etapes_PrerequisEtDevalidationDesEtapesSuivantes()
        {
            // Works on the ETAPE table alone, without starting the program. ARCANH has no
            // prerequisite, so its message is empty, while the ImportPMSI message names the ARCAnH
            // import.
            EtapeSrv etapes = new EtapeSrv();
            etapes.CreationTableEtape();
            Assert.Equal(string.Empty, etapes.GererMessageEtape(EnumEtape.ARCANH));
            Assert.Contains("Import du paramétrage ARCAnH", etapes.GererMessageEtape(EnumEtape.ImportPMSI));

            etapes.ValiderEtape(EnumEtape.ARCANH);
            Assert.Equal(string.Empty, etapes.GererMessageEtape(EnumEtape.ImportPMSI));
            // With ARCANH valid, the TransmissionBase message lists only the steps still missing,
            // such as the PMSI import and stay identification.
            string manquantes = etapes.GererMessageEtape(EnumEtape.TransmissionBase);
            Assert.DoesNotContain("ARCAnH", manquantes);
            Assert.Contains("Import des données PMSI", manquantes);
            Assert.Contains("Identifiant séjour", manquantes);
            Assert.Contains("Import des données PMSI", etapes.GererMessageEtape(EnumEtape.IMPORT_FICHIERS_ENTREES));

            EnumEtape[] suivantes = { EnumEtape.ImportPMSI, EnumEtape.IdentificationSejour, EnumEtape._4HAD_UO, EnumEtape.SuiviIntervenant,
                                      EnumEtape.FIC_LOGIST7, EnumEtape.IMPORT_FICHIERS_ENTREES, EnumEtape.TransmissionBase };
            foreach (EnumEtape etape in suivantes)
            {
                etapes.ValiderEtape(etape);
            }
            Assert.Equal(string.Empty, etapes.GererMessageEtape(EnumEtape.TransmissionBase));

            // Invalidating from ImportPMSI keeps ARCANH valid but clears ImportPMSI and every
            // later step in the list. Invalidating from ARCANH also clears ImportPMSI.
            etapes.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.ImportPMSI);
            Assert.True(etapes.RecupererEtape(EnumEtape.ARCANH).Valide);
            Assert.All(suivantes, etape => Assert.False(etapes.RecupererEtape(etape).Valide));

            etapes.ValiderEtape(EnumEtape.ImportPMSI);
            etapes.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.ARCANH);
            Assert.False(etapes.RecupererEtape(EnumEtape.ARCANH).Valide);
            Assert.False(etapes.RecupererEtape(EnumEtape.ImportPMSI).Valide);
        }
    }
}
