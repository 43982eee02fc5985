/*
 * Lets the user pick an ARCAnH zip, import it through ImporterArcanhHADSrv, and see the resulting
 * establishment, status and SA list. Etat.EtabEnCours is the shared state: every display method
 * reads it, and it changes when the step is invalidated. On each load, the ARCANH step's validity
 * from EtapeSrv decides whether the saved parameters are shown and whether the path box is tinted
 * green. A successful import validates the step. A failed import or the clear button invalidates
 * it, blanks the stored file path and identification choice, saves the establishment and empties
 * the display.
 */
using System;
using System.IO;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.Service;

namespace Quatevia.ENCC.Aramis
{
    public partial class ucImportArcanh : ucBase
    {
        /// <summary>
        /// Reads, validates and invalidates the ARCANH step.
        /// </summary>
        private EtapeSrv _srvEtape = new EtapeSrv();
        /// <summary>
        /// Loads and saves the current establishment.
        /// </summary>
        private EtablissementSrv _srvIdentification = new EtablissementSrv();

        public ucImportArcanh()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reloads the current establishment from storage on every call, replacing whatever
        /// Etat.EtabEnCours held. It falls back to an empty Etablissement so the later property
        /// reads have an object.
        /// </summary>
        private void ucImportArcanh_Load(object sender, EventArgs e)
        {
            try
            {
                Etat.EtabEnCours = _srvIdentification.RecupererEtabEnCours();

                if (Etat.EtabEnCours == null)
                {
                    Etat.EtabEnCours = new Etablissement();
                }
                if (Etat.EtabEnCours != null)
                {
                    txtParamArcanh.Text = Etat.EtabEnCours.FichierParam;
                }

                // Shows the imported parameters only when the ARCANH step is marked valid.
                // Otherwise the labels and list are blanked even if the establishment has data.
                if (_srvEtape.RecupererEtape(EnumEtape.ARCANH).Valide == true)
                {
                    ChargerDonneesParametrage();
                }
                else
                {
                    ViderAffichageParametrage();
                }
                // The three widths add up to 709 pixels, which fits inside the 730-pixel list
                // view.
                colCoseSA.Width = 101;
                colLibelle.Width = 447;
                colTypeSA.Width = 161;
                // Light green (192, 255, 192) marks a path whose import is validated; white means
                // there is no valid import.
                if (_srvEtape.RecupererEtape(EnumEtape.ARCANH).Valide == true)
                {
                    txtParamArcanh.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
                }
                else
                {
                    txtParamArcanh.BackColor = System.Drawing.Color.White;
                }


            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Runs each time the control gets focus. It warns when a prerequisite step is missing,
        /// then refreshes everything through the load handler.
        /// </summary>
        private void ucImportArcanh_Enter(object sender, System.EventArgs e)
        {
            try
            {
                String libelleEtape = string.Empty;
                String msg = "Pour activer l\'étape Import ARCANH, l' étape suivante doit être réalisée :\n";
                libelleEtape = _srvEtape.GererMessageEtape(EnumEtape.ARCANH);
                // GererMessageEtape returns the label of the missing prerequisite, or an empty
                // string when the step is available. The warning is only informational, and the
                // refresh still runs.
                if (libelleEtape != string.Empty)
                {
                    Quatevia.ENCC.AramisBase.COMMON.MessageEnc.MessageInfo("Etape indisponible", msg + libelleEtape);
                }

                ucImportArcanh_Load(this, new EventArgs());
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        private void ChargerDonneesParametrage()
        {
            if (Etat.EtabEnCours != null)
            {
                lblFinessValeur.Text = Etat.EtabEnCours.FINESS + " - " + Etat.EtabEnCours.RaisonSociale;
                // Any status other than EX_DG is shown as ex-OQN.
                if (Etat.EtabEnCours.Statut == Statut.EX_DG)
                {
                    lblStatutValeur.Text = "ex-DG";
                }
                else
                {
                    lblStatutValeur.Text = "ex-OQN";
                }
                RemplirListeSA();
            }
            else
            {
                ViderAffichageParametrage();
            }
        }

        private void ViderAffichageParametrage()
        {
            lblFinessValeur.Text = "";
            lblStatutValeur.Text = "";
            listView1.Items.Clear();
        }

        /// <summary>
        /// Opens the file picker on the current path when that file still exists, otherwise with no
        /// preselected name.
        /// </summary>
        private void btnParamArcahn_Click(object sender, EventArgs e)
        {
            try
            {
                ofdParamArcahn.Filter = "Fichier ARCAnH (*.zip)|*.zip";
                if (txtParamArcanh.Text != string.Empty)
                {
                    if (File.Exists(txtParamArcanh.Text))
                    {
                        ofdParamArcahn.FileName = txtParamArcanh.Text;
                    }
                    else
                    {
                        ofdParamArcahn.FileName = "";
                    }

                }

                if (ofdParamArcahn.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    txtParamArcanh.Text = ofdParamArcahn.FileName;
                }
                // Records the folder of whatever name the dialog holds, which can be the prefilled
                // path even when the user cancels.
                if (!string.IsNullOrEmpty(ofdParamArcahn.FileName))
                {
                    Etat.DernierCheminSelection = new FileInfo(ofdParamArcahn.FileName).DirectoryName;
                }

            }
            catch (Exception ex)
            {
                // On error the displayed parameters are cleared, but the step state is left as it
                // is.
                ViderAffichageParametrage();
                TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Imports the selected zip. The display, window title and step state are updated only when
        /// ImportArcanHHAD returns true.
        /// </summary>
        private void btnImporter_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtParamArcanh.Text))
                {
                    Quatevia.ENCC.AramisBase.COMMON.MessageEnc.MessageError("Information", Quatevia.ENCC.Aramis.Message.FIC_IMPORT_OBLIGATOIRE);
                    return;
                }

               
                var importArcanh = new ImporterArcanhHADSrv();
                if (importArcanh.ImportArcanHHAD(txtParamArcanh.Text))
                {
                    lblFinessValeur.Text = Etat.EtabEnCours.FINESS + " - " + Etat.EtabEnCours.RaisonSociale;

                    lblStatutValeur.Text = Etat.EtabEnCours.Statut == Statut.EX_DG ? "ex-DG" : "ex-OQN";

                    // Once the list is filled, the window three parents up refreshes its title.
                    // The step is then validated before its state is read again to choose the
                    // colour.
                    RemplirListeSA();

                    ((frmAramis)this.Parent.Parent.Parent).MAJ_InfoTitre();

                    GererEtapeApresControles(true);

                    if (_srvEtape.RecupererEtape(EnumEtape.ARCANH).Valide == true)
                    {
                        txtParamArcanh.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
                    }
                    else
                    {
                        txtParamArcanh.BackColor = System.Drawing.Color.White;
                    }
                    Quatevia.ENCC.AramisBase.COMMON.MessageEnc.MessageInfo("Information", Quatevia.ENCC.Aramis.Message.PARAMETRAGE_OK);
                }
            }
            catch (Exception ex)
            {
                // Any exception during the import invalidates the step and wipes the stored
                // parameter path.
                GererEtapeApresControles(false);
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Rebuilds the list from all stored SAs. The counter i counts every SA, so with four SAs
        /// the second and fourth rows are light blue. An SA whose type is none of the four handled
        /// values is counted but not added.
        /// </summary>
        private void RemplirListeSA()
        {
            listView1.Items.Clear();
            var saSrv = new SaSrv();
            var listSA = saSrv.RecupererTouteSA();
            System.Windows.Forms.ListViewItem item;
            int i = 0;
            foreach (SA sa in listSA)
            {
                item = new System.Windows.Forms.ListViewItem(sa.Numero);
                item.SubItems.Add(sa.Nom);
                i++;
                if ((i % 2) == 0)
                {
                    item.BackColor = System.Drawing.Color.LightBlue;
                }
                if (sa.Type == TypeSA.SALARIE)
                {
                    item.SubItems.Add("Salarié");
                    listView1.Items.Add(item);
                }
                else if (sa.Type == TypeSA.EXTERIEUR_HORS_INTERIM)
                {
                    item.SubItems.Add("Extérieur hors intérim.");
                    listView1.Items.Add(item);
                }
                else if (sa.Type == TypeSA.INTERIMAIRE)
                {
                    item.SubItems.Add("Intérimaire");
                    listView1.Items.Add(item);
                }
                else if (sa.Type == TypeSA.LIBERALE)
                {
                    // The liberal type is shown with the enum member's name rather than a French
                    // label.
                    item.SubItems.Add(TypeSA.LIBERALE.ToString());
                    listView1.Items.Add(item);
                }
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                txtParamArcanh.Text = string.Empty;
                txtParamArcanh.BackColor = System.Drawing.Color.White;
                GererEtapeApresControles(false);
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Validating only marks the step. Invalidating also clears FichierParam and IdentSej,
        /// saves the establishment and blanks the display. Errors go to TraiterErreur instead of
        /// being rethrown, so callers carry on.
        /// </summary>
        private void GererEtapeApresControles(bool EtapeValide)
        {
            try
            {
                if (EtapeValide)
                {
                    _srvEtape.ValiderEtape(EnumEtape.ARCANH);
                }
                else
                {
                    Etat.EtabEnCours.FichierParam = string.Empty;
                    Etat.EtabEnCours.IdentSej = 0;
                    _srvEtape.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.ARCANH);

                    _srvIdentification.Enregistrer(Etat.EtabEnCours);

                    ViderAffichageParametrage();
                }
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }
    }
}
