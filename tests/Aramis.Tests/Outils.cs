using System;
using System.Collections.Generic;
using System.IO;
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
