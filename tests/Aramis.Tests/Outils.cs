using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Aramis.Tests
{
    /// <summary>
    /// Chaque test travaille dans son propre dossier : les données de la campagne (APR_DOSSIER_HAD, relatif)
    /// et la base de l'établissement y sont créées. L'établissement en cours est chargé comme au démarrage.
    /// </summary>
    public abstract class TestAramis : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can restore the working directory.
        /// </summary>
        private readonly string _dossierInitial = Environment.CurrentDirectory;
        /// <summary>
        /// A new GUID for each instance, so tests never share a folder.
        /// </summary>
        protected readonly string Dossier = Path.Combine(Path.GetTempPath(), "aramis-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The constructor changes state shared by the whole process (current directory, static
        /// Etat); this is why the assembly turns off test parallelization.
        /// </summary>
        protected TestAramis()
        {
            Directory.CreateDirectory(Dossier);
            // Relative paths, APR_DOSSIER_HAD among them, now resolve under the test folder.
            Environment.CurrentDirectory = Dossier;
            Etat.ChampPMSI = champPMSI.HAD;
            // Year matching the test data written by Jeux.
            Etat.ANNEE_EN_COURS = 2016;
            // Before any establishment is recorded, an empty one keeps Etat.EtabEnCours non-null.
            Etat.EtabEnCours = new EtablissementSrv().RecupererEtabEnCours() ?? new Etablissement();
        }

        public virtual void Dispose()
        {
            // The folder must stop being the working directory before it is deleted.
            Environment.CurrentDirectory = _dossierInitial;
            // Recursive delete; any file still open in the folder makes it throw.
            Directory.Delete(Dossier, true);
        }

        /// <summary>Chemin d'un fichier du dossier du test.</summary>
        protected string Fichier(string nom)
        {
            return Path.Combine(Dossier, nom);
        }

        /// <summary>
        /// Lance Program.Main avec "calcsign" dans le domaine des tests, comme le fait l'installation :
        /// le logiciel devient l'assemblage d'entrée (version et signature du logiciel).
        /// </summary>
        protected static void DemarrerProgramme()
        {
            // Main runs only while no entry assembly is set, so at most once per domain; later
            // calls do nothing.
            if (Assembly.GetEntryAssembly() == null)
            {
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(Quatevia.ENCC.Aramis.frmAramis).Assembly.Location, new[] { "calcsign" });
            }
        }
    }

    /// <summary>
    /// La fenêtre principale telle que Program la construit, et ses écrans.
    /// </summary>
    public static class Fenetre
    {
        public static Quatevia.ENCC.Aramis.frmAramis Ouvrir()
        {
            Quatevia.ENCC.Aramis.frmAramis fenetre = new Quatevia.ENCC.Aramis.frmAramis(Quatevia.ENCC.Aramis.Properties.Resources.Menu);
            // Showing the window and pumping messages runs its Load handlers before the test
            // touches controls.
            fenetre.Show();
            Application.DoEvents();
            return fenetre;
        }

        /// <summary>Clique sur le noeud du menu de l'écran et rend l'écran ouvert.</summary>
        public static T Ecran<T>(Form fenetre) where T : Control
        {
            TreeView menu = (TreeView)fenetre.Controls.Find("trvMenu", true)[0];
            // Menu nodes are named after the full type name of their screen; First throws when
            // there is none.
            TreeNode noeud = menu.Nodes.Cast<TreeNode>().First(n => n.Name == typeof(T).FullName);
            // The handler is private and declared on frmAramisBase, so it is looked up on that
            // type; the event is a single left click.
            typeof(Quatevia.ENCC.AramisBase.IHM.frmAramisBase).GetMethod("trvMenu_NodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(fenetre, new object[] { menu, new TreeNodeMouseClickEventArgs(noeud, MouseButtons.Left, 1, 0, 0) });
            Application.DoEvents();
            // The opened screen control is named after the short type name.
            return (T)fenetre.Controls.Find(typeof(T).Name, true)[0];
        }

        /// <summary>Déclenche le gestionnaire d'événement d'un écran, comme un clic.</summary>
        public static void Cliquer(Control ecran, string gestionnaire)
        {
            // The handler must be a private instance method taking (object, EventArgs); the screen
            // is passed as the sender.
            ecran.GetType().GetMethod(gestionnaire, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ecran, new object[] { ecran, EventArgs.Empty });
            Application.DoEvents();
        }

        public static T Champ<T>(Control ecran, string nom) where T : Control
        {
            return (T)ecran.Controls.Find(nom, true)[0];
        }

    }

    /// <summary>
    /// Import d'un fichier par un écran et résultat de son contrôle.
    /// </summary>
    public static class Resultat
    {
        /// <summary>Ecrit les lignes et les importe par le contrôle d'import de l'écran, comme son bouton Enregistrer.</summary>
        public static dsControle Importer(Control ecran, string controle, string fichier, params string[] lignes)
        {
            // Every line, the last one included, ends with a line break.
            File.WriteAllLines(fichier, lignes);
            Quatevia.ENCC.AramisBase.IHM.ucImportFichier import = Fenetre.Champ<Quatevia.ENCC.AramisBase.IHM.ucImportFichier>(ecran, controle);
            import.CheminTextBox = fichier;
            import.GererImportFichier();
            return import.DsControle;
        }

        public static List<string> Codes(dsControle ds)
        {
            return ds.ERREUR_SYNTHESE.Rows.Cast<System.Data.DataRow>().Select(erreur => (string)erreur["Code"]).ToList();
        }

        /// <summary>Numéros des lignes relevées sous un code d'erreur.</summary>
        public static List<int> Lignes(dsControle ds, string code)
        {
            // The cast requires NumLigne to be typed Int32 in the dataset.
            return ds.Tables["ERREUR_DETAIL"].Rows.Cast<System.Data.DataRow>().Where(erreur => (string)erreur["Code"] == code).Select(erreur => (int)erreur["NumLigne"]).ToList();
        }

        /// <summary>Lignes de données d'un rapport, valeurs séparées par ;</summary>
        public static List<string> Rapport(dsControle ds, string numRapport)
        {
            // Single throws when the report number is missing or appears twice.
            System.Data.DataRow rapport = ds.Tables["RAPPORT"].Rows.Cast<System.Data.DataRow>().Single(r => (string)r["NumRapport"] == numRapport);
            // Header rows are skipped; the cells of each row are joined with ";".
            return rapport.GetChildRows("RAPPORT_LIGNE").Where(ligne => !(bool)ligne["Entete"])
                .Select(ligne => string.Join(";", ligne.GetChildRows("LIGNE_CELLULE").Select(c => (string)c["Valeur"]))).ToList();
        }
    }

    /// <summary>
    /// Fichiers d'entrée écrits par les tests.
    /// </summary>
    public static class Jeux
    {
        public const string FINESS = "750000019";
        public const string FINESS_GEO = "750000027";

        /// <summary>Export ARCAnH HAD d'un établissement de statut EX_DG ou EX_OQN.</summary>
        public static string Arcanh(string zip, string statut)
        {
            return Zip(zip, "arcanh_had.txt",
                "ETAB;" + FINESS + ";HAD Exemple;" + statut + ";2016\n" +
                "GEO;" + FINESS_GEO + "\n" +
                "SA;93531011;Infirmiers salariés;SALARIE;SUIVI_MINUTES\n" +
                "SA;93531012;Aides-soignants salariés;SALARIE;SUIVI_MINUTES\n" +
                "SA;93531021;Infirmiers libéraux;LIBERALE;SUIVI_MONTANTS\n" +
                "SA;9221235;Laboratoire;SA_COMPTAGE_MT;\n");
        }

        public static string Zip(string zip, string entree, string contenu)
        {
            return Zip(zip, new Dictionary<string, string> { { entree, contenu } });
        }

        public static string Zip(string zip, Dictionary<string, string> entrees)
        {
            // Create mode makes a new file and fails if the archive already exists.
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                foreach (KeyValuePair<string, string> entree in entrees)
                {
                    // Disposing the writer closes the entry; in Create mode only one entry can be
                    // open at a time.
                    using (StreamWriter ecrivain = new StreamWriter(archive.CreateEntry(entree.Key).Open()))
                    {
                        ecrivain.Write(entree.Value);
                    }
                }
            }
            return zip;
        }

        /// <summary>
        /// Séjours PMSI de l'archive : numéro, entrée, sortie (vide : séjour non terminé), séquences (début, fin).
        /// 101 : deux séquences en 2016 ; 102 : non terminé ; 103 : commencé en 2015.
        /// </summary>
        public static readonly string[][] Sejours =
        {
            new[] { "101", "05012016", "20022016", "05012016", "31012016", "01022016", "20022016" },
            new[] { "102", "10032016", "", "10032016", "" },
            new[] { "103", "01112015", "15012016", "01112015", "15012016" }
        };

        /// <summary>
        /// Paire d'archives PAPRICA &lt;nom&gt;.in.zip (RPSS) / &lt;nom&gt;.out.zip (TRA, LEG avec une anomalie) du FINESS géographique,
        /// identifiants sur 9 caractères (ex-DG) ou 20 (ex-OQN).
        /// </summary>
        public static void ArchivePmsi(string dossier, string nom, int mois, int longueurId, bool avecRpss = true, bool avecTra = true)
        {
            // Entry names are FINESS_GEO.2016.<month>, e.g. "750000027.2016.12".
            string baseFichiers = FINESS_GEO + ".2016." + mois;
            StringBuilder rpss = new StringBuilder();
            StringBuilder tra = new StringBuilder();
            // Counted per stay from 1, not per sequence.
            int numSequentiel = 0;
            foreach (string[] sejour in Sejours)
            {
                // E.g. "101" becomes "000000101" on 9 characters.
                string id = sejour[0].PadLeft(longueurId, '0');
                numSequentiel++;
                // A 110-character RPSS line; the zone at 103 is filled only for stays with an exit
                // date.
                rpss.AppendLine(Zones(110, 3, FINESS, 41, id, 85, sejour[1], 95, sejour[2], 103, sejour[2] == "" ? "" : "8"));
                // Start and end dates come in pairs from index 3; i = 3 gives sequence "0001" and
                // i = 5 gives "0002".
                for (int i = 3; i < sejour.Length; i += 2)
                {
                    string sequence = ((i - 1) / 2).ToString("0000");
                    // A 100-character TRA line; with 20-character ids every later zone moves.
                    tra.AppendLine(longueurId == 9
                        ? Zones(100, 0, id, 18, numSequentiel.ToString("00000"), 28, sequence, 64, sejour[1], 74, sejour[2], 84, sejour[i], 92, sejour[i + 1])
                        : Zones(100, 0, id, 20, numSequentiel.ToString("00000"), 25, sequence, 61, sejour[1], 71, sejour[2], 81, sejour[i], 89, sejour[i + 1]));
                }
            }
            Directory.CreateDirectory(dossier);
            Dictionary<string, string> entree = new Dictionary<string, string>();
            if (avecRpss)
            {
                entree.Add(baseFichiers + ".rpss.txt", rpss.ToString());
            }
            // The .in.zip is created even without RPSS, as an empty archive.
            Zip(Path.Combine(dossier, nom + ".in.zip"), entree);
            Dictionary<string, string> sortie = new Dictionary<string, string>
            {
                { baseFichiers + ".leg", "000000102;W0123;Date de sortie du séjour absente\n" },
                { baseFichiers + ".rapss", "RAPSS\n" }
            };
            // avecTra = false drops only the TRA entry; the .leg and .rapss entries stay in the
            // .out.zip.
            if (avecTra)
            {
                sortie.Add(baseFichiers + ".tra", tra.ToString());
            }
            Zip(Path.Combine(dossier, nom + ".out.zip"), sortie);
        }

        /// <summary>
        /// Etablissement de statut EX_DG ou EX_OQN dont l'ARCAnH et une archive PMSI de test (séjours 101 à 103) sont importés,
        /// comme le font leurs écrans ; les étapes sont validées.
        /// </summary>
        public static void ImporterArcanhEtPmsi(string dossier, string statut)
        {
            new Quatevia.ENCC.Aramis.Service.ImporterArcanhHADSrv().ImportArcanHHAD(Arcanh(Path.Combine(dossier, "arcanh.zip"), statut));
            ArchivePmsi(Path.Combine(dossier, "sauvegarde"), "archive", 12, statut == "EX_DG" ? 9 : 20);
            // The path ends with "/" so file names can be appended.
            string pmsi = Etat.EtabEnCours.CheminEtablissement + "PMSI/";
            foreach (string sens in new[] { "in", "out" })
            {
                // Both archives are extracted into the same PMSI folder.
                new Quatevia.Outils.ZipLib.QuateviaZipNetLib { OutputFolder = pmsi, ZipFileName = Path.Combine(dossier, "sauvegarde", "archive." + sens + ".zip") }.Unzip();
            }
            // The December names match month 12 of the archive built above.
            new Quatevia.ENCC.Aramis.Service.RPSSSrv().Enregistrer(Path.Combine(pmsi, FINESS_GEO + ".2016.12.rpss.txt"));
            new Quatevia.ENCC.Aramis.Service.TRASrv().Enregistrer(Path.Combine(pmsi, FINESS_GEO + ".2016.12.tra"));
            // The period must match the month and year of the imported files.
            Etat.EtabEnCours.PeriodeMois = 12;
            Etat.EtabEnCours.PeriodeAnnee = 2016;
            Etat.EtabEnCours.PeriodeModeTest = true;
            new EtablissementSrv().Enregistrer(Etat.EtabEnCours);
            EtapeSrv etapes = new EtapeSrv();
            // Validated in prerequisite order: ImportPMSI requires ARCAnH.
            etapes.ValiderEtape(EnumEtape.ARCANH);
            etapes.ValiderEtape(EnumEtape.ImportPMSI);
        }

        /// <summary>Les fichiers désignent les séjours par leur numéro PMSI, comme l'écran Identifiant séjour l'enregistre.</summary>
        public static void ChoisirNumeroPmsi()
        {
            Etat.EtabEnCours.IdentSej = TypeIdentSejour.Sejour;
            new EtablissementSrv().Enregistrer(Etat.EtabEnCours);
            new EtapeSrv().ValiderEtape(EnumEtape.IdentificationSejour);
        }

        /// <summary>Ligne à zones de longueur fixe : position (base 0), valeur, ...</summary>
        private static string Zones(int longueur, params object[] zones)
        {
            // Spaces fill the line; zones are (position, value) pairs, e.g. Zones(5, 1, "ab")
            // gives " ab  ". A value running past the length throws.
            char[] ligne = new string(' ', longueur).ToCharArray();
            for (int i = 0; i < zones.Length; i += 2)
            {
                ((string)zones[i + 1]).CopyTo(0, ligne, (int)zones[i], ((string)zones[i + 1]).Length);
            }
            return new string(ligne);
        }
    }

    /// <summary>
    /// Ferme les boîtes de message (et les autres fenêtres modales) ouvertes pendant le test,
    /// en relevant leur titre et leur texte ; une question reçoit la réponse choisie.
    /// </summary>
    public sealed class BoitesMessage : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer ticks only while messages are pumped, that is during a modal loop
        /// or DoEvents.
        /// </summary>
        private readonly Timer _minuterie = new Timer { Interval = 50 };
        private readonly Form _principale;
        public readonly List<string> Titres = new List<string>();
        public readonly List<string> Textes = new List<string>();
        public DialogResult Reponse = DialogResult.Yes;
        /// <summary>Réponse aux autres fenêtres modales (choix de dossier, rapport).</summary>
        public DialogResult ReponseDialogue = DialogResult.Cancel;

        /// <param name="principale">Fenêtre qui ne doit pas être fermée.</param>
        public BoitesMessage(Form principale = null)
        {
            _principale = principale;
            _minuterie.Tick += Fermer;
            _minuterie.Start();
        }

        public string Tout
        {
            get { return string.Join("\n", Textes); }
        }

        private void Fermer(object sender, EventArgs e)
        {
            // Copied first, since closing a window changes Application.OpenForms during the loop.
            foreach (Form fenetre in new List<Form>(OpenForms()))
            {
                // Non-modal windows, the main window among them, are left open.
                if (fenetre == _principale || !fenetre.Modal)
                {
                    continue;
                }
                // A window carrying a private msgbox_text field is treated as a message box; any
                // other modal window is recorded by its type name.
                FieldInfo texte = fenetre.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Titres.Add(fenetre.Text);
                Textes.Add(texte != null ? (string)texte.GetValue(fenetre) : fenetre.GetType().Name);
                // Setting DialogResult closes the modal window and returns that answer to the
                // caller.
                fenetre.DialogResult = texte != null ? Reponse : ReponseDialogue;
            }
        }

        private static IEnumerable<Form> OpenForms()
        {
            // Application.OpenForms is not generic; the iterator gives typed windows.
            foreach (Form fenetre in Application.OpenForms)
            {
                yield return fenetre;
            }
        }

        public void Dispose()
        {
            // Once stopped, windows that open later are no longer closed.
            _minuterie.Stop();
            _minuterie.Dispose();
        }
    }
}
