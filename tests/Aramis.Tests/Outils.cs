using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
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
        private readonly string _dossierInitial = Environment.CurrentDirectory;
        protected readonly string Dossier = Path.Combine(Path.GetTempPath(), "aramis-" + Guid.NewGuid().ToString("N"));

        protected TestAramis()
        {
            Directory.CreateDirectory(Dossier);
            Environment.CurrentDirectory = Dossier;
            Etat.ChampPMSI = champPMSI.HAD;
            Etat.ANNEE_EN_COURS = 2016;
            Etat.EtabEnCours = new EtablissementSrv().RecupererEtabEnCours() ?? new Etablissement();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _dossierInitial;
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
            fenetre.Show();
            Application.DoEvents();
            return fenetre;
        }

        /// <summary>Clique sur le noeud du menu de l'écran et rend l'écran ouvert.</summary>
        public static T Ecran<T>(Form fenetre) where T : Control
        {
            TreeView menu = (TreeView)fenetre.Controls.Find("trvMenu", true)[0];
            TreeNode noeud = menu.Nodes.Cast<TreeNode>().First(n => n.Name == typeof(T).FullName);
            typeof(Quatevia.ENCC.AramisBase.IHM.frmAramisBase).GetMethod("trvMenu_NodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(fenetre, new object[] { menu, new TreeNodeMouseClickEventArgs(noeud, MouseButtons.Left, 1, 0, 0) });
            Application.DoEvents();
            return (T)fenetre.Controls.Find(typeof(T).Name, true)[0];
        }

        /// <summary>Déclenche le gestionnaire d'événement d'un écran, comme un clic.</summary>
        public static void Cliquer(Control ecran, string gestionnaire)
        {
            ecran.GetType().GetMethod(gestionnaire, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ecran, new object[] { ecran, EventArgs.Empty });
            Application.DoEvents();
        }

        public static T Champ<T>(Control ecran, string nom) where T : Control
        {
            return (T)ecran.Controls.Find(nom, true)[0];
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
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            using (StreamWriter ecrivain = new StreamWriter(archive.CreateEntry(entree).Open()))
            {
                ecrivain.Write(contenu);
            }
            return zip;
        }
    }

    /// <summary>
    /// Ferme les boîtes de message (et les autres fenêtres modales) ouvertes pendant le test,
    /// en relevant leur titre et leur texte ; une question reçoit la réponse choisie.
    /// </summary>
    public sealed class BoitesMessage : IDisposable
    {
        private readonly Timer _minuterie = new Timer { Interval = 50 };
        private readonly Form _principale;
        public readonly List<string> Titres = new List<string>();
        public readonly List<string> Textes = new List<string>();
        public DialogResult Reponse = DialogResult.Yes;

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
            foreach (Form fenetre in new List<Form>(OpenForms()))
            {
                if (fenetre == _principale || !fenetre.Modal)
                {
                    continue;
                }
                FieldInfo texte = fenetre.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Titres.Add(fenetre.Text);
                Textes.Add(texte != null ? (string)texte.GetValue(fenetre) : fenetre.GetType().Name);
                fenetre.DialogResult = texte != null ? Reponse : DialogResult.Cancel;
            }
        }

        private static IEnumerable<Form> OpenForms()
        {
            foreach (Form fenetre in Application.OpenForms)
            {
                yield return fenetre;
            }
        }

        public void Dispose()
        {
            _minuterie.Stop();
            _minuterie.Dispose();
        }
    }
}
