/*
 * Main window that lists the processing steps in a tree read from an XML menu and shows the chosen
 * step's screen in the right-hand pane. The constructor builds the controls, fills the tree, loads
 * the current establishment into Etat and then hands the tree to the TreeViewMenu singleton, which
 * colours each node by the state of its step. A click on a node looks up a type by the node's Name
 * in this form's assembly, disposes the previous screen and creates the new one. Errors are
 * traced, then shown through MessageEnc.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>
    /// Fenêtre principale : menu des étapes à gauche, écran de l'étape choisie à droite.
    /// Le menu XML donne pour chaque écran son libellé, son contrôle et son étape :
    /// &lt;Menu&gt;&lt;Ecran Libelle="..." Controle="Espace.ucEcran" Etape="ARCANH" /&gt;...&lt;/Menu&gt;
    /// </summary>
    public class frmAramisBase : Form
    {
        private const string TITRE = "Aramis HAD";

        private SplitContainer _conteneur;
        protected TreeView trvMenu;
        private ucBase _ecran;

        /// <summary>Fenêtre sans base ni menu (calcul de la signature).</summary>
        public frmAramisBase()
        {
        }

        /// <summary>Fenêtre principale : ouvre la base de l'établissement et construit le menu.</summary>
        /// <param name="menuXML">Le menu, en XML.</param>
        public frmAramisBase(string menuXML)
        {
            // The tree must exist before ChargerMenu adds nodes to it.
            InitialiserFenetre();
            ChargerMenu(menuXML);

            // The current establishment is set before the virtual InitBaseEtab, so an override can
            // use it. If the service returns null, an empty Etablissement is used, which keeps
            // later reads of Etat.EtabEnCours from failing on null.
            Etat.EtabEnCours = new EtablissementSrv().RecupererEtabEnCours() ?? new Etablissement();
            InitBaseEtab();
            // Done last, so the menu colours are only computed for a fully built window.
            TreeViewMenu.GetInstance().Arbre = trvMenu;
        }

        public virtual string CalcCtlVersion(string environnementPMSI)
        {
            return string.Empty;
        }

        /// <summary>Initialise la base de l'établissement une fois ouverte.</summary>
        public virtual void InitBaseEtab()
        {
        }

        /// <summary>Titre de la fenêtre : campagne et établissement en cours.</summary>
        public void MAJ_InfoTitre()
        {
            Etablissement etab = Etat.EtabEnCours;
            // With no FINESS, the title shows only the name and the campaign year.
            Text = TITRE + " " + Etat.ANNEE_EN_COURS;
            if (etab != null && !string.IsNullOrEmpty(etab.FINESS))
            {
                Text += " - " + etab.FINESS + " - " + etab.RaisonSociale;
            }
        }

        /// <summary>Paramètres de connexion à la plateforme e-PMSI.</summary>
        public void OuvrirParametrage()
        {
            try
            {
                ParamSrv paramSrv = new ParamSrv();
                using (Form dialogue = new Form())
                {
                    dialogue.Text = "Paramètres de la plateforme e-PMSI";
                    dialogue.FormBorderStyle = FormBorderStyle.FixedDialog;
                    dialogue.StartPosition = FormStartPosition.CenterParent;
                    dialogue.ClientSize = new Size(580, 130);
                    dialogue.MinimizeBox = false;
                    dialogue.MaximizeBox = false;

                    // The label is placed at 15 + 3, a few pixels lower than its text box, so the
                    // two texts line up.
                    TextBox txtEnvironnement = AjouterChamp(dialogue, "Environnement (vide en production) :", paramSrv.ObtenirEnvironnementPMSI(), 15);
                    TextBox txtDossier = AjouterChamp(dialogue, "Dossier de la plateforme :", paramSrv.ObtenirDossierPlateforme(), 50);

                    Button btnOk = new Button { Text = "Enregistrer", DialogResult = DialogResult.OK, Location = new Point(386, 92), Width = 90 };
                    Button btnAnnuler = new Button { Text = "Annuler", DialogResult = DialogResult.Cancel, Location = new Point(482, 92), Width = 90 };
                    dialogue.Controls.Add(btnOk);
                    dialogue.Controls.Add(btnAnnuler);
                    dialogue.AcceptButton = btnOk;
                    dialogue.CancelButton = btnAnnuler;

                    if (dialogue.ShowDialog(this) == DialogResult.OK)
                    {
                        // The values are saved only when Enregistrer is clicked. The environment
                        // is trimmed and uppercased, while the folder is only trimmed, so its case
                        // is kept.
                        paramSrv.EnregistrerEnvironnementPMSI(txtEnvironnement.Text.Trim().ToUpper());
                        paramSrv.EnregistrerDossierPlateforme(txtDossier.Text.Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        protected void TraiterErreur(Exception ex)
        {
            Trace.WriteLine(ex.ToString());
            MessageEnc.MessageException(ex);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // trvMenu is null only with the parameterless constructor, so that window keeps its
            // default size and title.
            if (trvMenu != null)
            {
                ClientSize = new Size(1250, 780);
                _conteneur.SplitterDistance = 250;
                MAJ_InfoTitre();
                TreeViewMenu.GetInstance().GererAffichageMenu();
            }
        }

        private void InitialiserFenetre()
        {
            MenuStrip menu = new MenuStrip();
            menu.Items.Add("Paramètres", null, (s, e) => OuvrirParametrage());

            _conteneur = new SplitContainer();
            _conteneur.Dock = DockStyle.Fill;
            _conteneur.FixedPanel = FixedPanel.Panel1;
            _conteneur.Panel2.AutoScroll = true;

            trvMenu = new TreeView();
            trvMenu.Name = "trvMenu";
            trvMenu.Dock = DockStyle.Fill;
            trvMenu.HideSelection = false;
            trvMenu.NodeMouseClick += trvMenu_NodeMouseClick;
            _conteneur.Panel1.Controls.Add(trvMenu);

            // The menu bar is added after the container, so WinForms docks it at the top first,
            // and the container fills what is left.
            Controls.Add(_conteneur);
            Controls.Add(menu);
            MainMenuStrip = menu;
            StartPosition = FormStartPosition.CenterScreen;
        }

        private void ChargerMenu(string menuXML)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(menuXML);
            // Only the direct Ecran children of the root element become nodes, in document order.
            foreach (XmlElement ecran in document.DocumentElement.SelectNodes("Ecran"))
            {
                TreeNode noeud = new TreeNode(ecran.GetAttribute("Libelle"));
                // The node's Name holds the full type name of the screen, which the click handler
                // passes to Assembly.GetType.
                noeud.Name = ecran.GetAttribute("Controle");
                // Enum.Parse is case-sensitive and throws on an unknown or missing Etape, so a bad
                // menu stops the window from being built.
                noeud.Tag = (EnumEtape)Enum.Parse(typeof(EnumEtape), ecran.GetAttribute("Etape"));
                trvMenu.Nodes.Add(noeud);
            }
        }

        /// <summary>
        /// Ouvre l'écran du noeud : le contrôle est créé, placé dans la zone de droite et reçoit le focus,
        /// ce qui déclenche son événement Enter.
        /// </summary>
        private void trvMenu_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                // The search uses the assembly of the runtime type, so a derived window finds
                // screens declared in its own assembly. A null result means no such type exists
                // there.
                Type typeEcran = GetType().Assembly.GetType(e.Node.Name);
                if (typeEcran == null)
                {
                    // An AramisInfoException is shown as an information box titled with the node's
                    // text, not as an error.
                    throw new AramisInfoException("L'écran « " + e.Node.Text + " » n'est pas disponible dans cette version.", e.Node.Text);
                }

                // The previous screen is removed and disposed before the new one is created, so
                // the pane stays empty if creation then fails.
                if (_ecran != null)
                {
                    _conteneur.Panel2.Controls.Remove(_ecran);
                    _ecran.Dispose();
                    _ecran = null;
                }

                trvMenu.SelectedNode = e.Node;
                // A constructor that throws arrives wrapped in TargetInvocationException, and a
                // type that is not a ucBase throws InvalidCastException, which the general catch
                // handles.
                _ecran = (ucBase)Activator.CreateInstance(typeEcran);
                _ecran.Location = new Point(0, 0);
                _conteneur.Panel2.Controls.Add(_ecran);
                // Giving the screen the focus raises its Enter event, where a screen can load its
                // data.
                ActiveControl = _ecran;
                _ecran.Focus();
                // The colours are refreshed after every screen change.
                TreeViewMenu.GetInstance().GererAffichageMenu();
            }
            catch (TargetInvocationException ex)
            {
                // The inner exception is shown, so the user sees the screen's own message and not
                // the reflection wrapper.
                TraiterErreur(ex.InnerException);
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        private static TextBox AjouterChamp(Form dialogue, string libelle, string valeur, int haut)
        {
            dialogue.Controls.Add(new Label { Text = libelle, Location = new Point(10, haut + 3), Width = 260 });
            TextBox champ = new TextBox { Text = valeur, Location = new Point(275, haut), Width = 295 };
            dialogue.Controls.Add(champ);
            return champ;
        }
    }
}
