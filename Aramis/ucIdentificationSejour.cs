/*
 * A WinForms user control for choosing how stays are identified in the complementary files: either
 * the PMSI HAD stay number, or an administrative number that needs a correspondence file to be
 * imported. The constructor hooks the embedded import control to ImporterFichierIdentSej, and
 * hooks its cancel action to GererEtapeApresControles(false). Entering the control shows any unmet
 * prerequisite steps, then sets the radio buttons from Etat.EtabEnCours, the current establishment
 * shared with the rest of the application. Saving writes the choice to that establishment and
 * persists it through EtablissementSrv. It then records import record 0 through FichierImportSrv
 * and validates the step through EtapeSrv.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.Aramis.Service;

namespace Quatevia.ENCC.Aramis
{
	/// <summary>
	/// Controle utilisateur pour la gestion de l'identifiant séjour à utiliser dans les fichiers complémentaire
	/// </summary>
	public class ucIdentificationSejour : Quatevia.ENCC.AramisBase.IHM.ucBase
	{
		#region Attribue

		/// <summary>
		/// Used only by GererEtapeApresControles to persist the establishment; btnEnregistrer_Click
		/// creates its own local instance instead.
		/// </summary>
		Quatevia.ENCC.AramisBase.SERVICE.EtablissementSrv _srvIdentification = new Quatevia.ENCC.AramisBase.SERVICE.EtablissementSrv();
		Quatevia.ENCC.AramisBase.SERVICE.EtapeSrv _srvEtape = new Quatevia.ENCC.AramisBase.SERVICE.EtapeSrv();
        /// <summary>
        /// The step that this control validates or resets; it is also handed to the import control.
        /// </summary>
        EnumEtape _etapeEnCours = EnumEtape.IdentificationSejour;

		/// <summary>
		/// Replaced by a new instance in the constructor; every lookup and save made through it
		/// uses import record id 0.
		/// </summary>
		Quatevia.ENCC.AramisBase.SERVICE.FichierImportSrv _ficImpSrv = new Quatevia.ENCC.AramisBase.SERVICE.FichierImportSrv();

        private IContainer components;
        private Button btnEnregistrer;
        private RadioButton rdbNumeroSejour;
        private RadioButton rdbNumeroAdministratif;
        private OpenFileDialog ofdFichier;
        private Label lblTitre;
		/// <summary>
		/// Embedded import control; the radio handlers enable it only while the
		/// administrative-number option is checked.
		/// </summary>
		Quatevia.ENCC.AramisBase.IHM.ucImportFichier ifIdentSej;


        #endregion

        #region Constructeur

		/// <summary>
		/// Constructeur
		/// </summary>
        public ucIdentificationSejour() : base(){
            // Must run first because it creates ifIdentSej; the null or default designer values it
            // sets (FicImport, MethodeImport, EtapeEnCours set to ValidationEtBatch) are
            // overwritten by the lines below.
            InitializeComponent();

            // instancier le formulaire d'import
			_ficImpSrv = new Quatevia.ENCC.AramisBase.SERVICE.FichierImportSrv();
			ifIdentSej.TitreFichier = "Fichier de correspondance numéro de séjour HAD / numéro administratif :";
			// The import control calls back here to check the chosen file; cancelling the file
			// resets the step without validating it.
			ifIdentSej.MethodeImport = ImporterFichierIdentSej;
			ifIdentSej.MethodeAnnulerFichier = () => GererEtapeApresControles(false);
			ifIdentSej.EtapeEnCours = _etapeEnCours;

			// Récupérer les infos imports pour savoir si on veut désactivé les boutons
			// Par défaut => maintenir l'import est obligatoire
			ifIdentSej.FicImport = _ficImpSrv.RecupererFichierImportParId(0);
			// The folder string is concatenated directly, so it must end with a path separator;
			// with record Id 0 the file name is ErreurFichier0.html. This relies on the lookup
			// just above returning a non-null record.
			ifIdentSej.NomFichierHtml = new FileInfo(Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.CheminFichiers + "ErreurFichier" + ifIdentSej.FicImport.Id + ".html");
            ifIdentSej.TitreRapport = Message.TITRE_ERREUR_IDENTSEJ;

            // Hides the import control's own save button, so saving goes only through
            // btnEnregistrer.
            ifIdentSej.BtEnregistrerVisible = false;
            
        }

        #endregion

        #region Gestionnaire d'événements
        /// <summary>
        /// Événement chargé au chargement du controle
        /// </summary>
        private void IdentificationSejour_Load(object sender, EventArgs e)
        {
            try
            {
                // If the stored value is neither option, no radio button is checked and the save
                // button stays disabled.
                if (Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.IdentSej == TypeIdentSejour.Sejour)
                {
                    rdbNumeroSejour.Checked = true;
                }
                else if (Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.IdentSej == TypeIdentSejour.NumAdmin)
                {
                    rdbNumeroAdministratif.Checked = true;
                }
                // Save is allowed only once one of the two options is selected.
                btnEnregistrer.Enabled = (rdbNumeroSejour.Checked || rdbNumeroAdministratif.Checked);
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Événément chargé à l'entrée dans le contrôle Identification du séjour :
        /// si les étapes requises ne sont pas réalisées, afficher un message
        /// </summary>
        private void ucIdentificationSejour_Enter(object sender, EventArgs e)
        {
            try
            {
                string regleTraitement = string.Empty;
                string message = "Pour activer l'étape Identification du séjour, les étapes suivantes doivent être réalisées :\n";

                // Récupérer les règles de traitement de l'étape
                regleTraitement = _srvEtape.GererMessageEtape(EnumEtape.IdentificationSejour);

                // A non-empty rule string means prerequisite steps are missing; the message is
                // only informational, and the radio buttons are refreshed anyway.
                if (regleTraitement != string.Empty)
                {
                    MessageEnc.MessageInfo("Etape indisponible", message + regleTraitement);
                }

                // Activer ou non les elements du chargement
                IdentificationSejour_Load(this, new EventArgs());

            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Evenement de validation du choix de la méthode d'identification
        /// </summary>
        private void btnEnregistrer_Click(object sender, EventArgs e)
        {
            EtablissementSrv srvIdentification = new EtablissementSrv();
            // The try/finally puts the default cursor back even when the inner catch has shown an
            // error.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                try
                {
                    if (rdbNumeroSejour.Checked)
                    {
						Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.IdentSej = TypeIdentSejour.Sejour;

                    }
                    else if (rdbNumeroAdministratif.Checked)
                    {
                        // Runs the import, which may call ImporterFichierIdentSej, then reloads
                        // record 0 to read its fresh error counts.
                        ifIdentSej.GererImportFichier(); 
                        ifIdentSej.FicImport = _ficImpSrv.RecupererFichierImportParId(0);
						Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.IdentSej = TypeIdentSejour.NumAdmin;
                    }
                    else
                    {
                        // Neither option is checked: the inner catch shows this message, and
                        // nothing is saved.
                        throw new Exception(Message.ERREUR_CHOIX_IDENTIFICATION);
                    }
					// The choice is persisted before the error check, so a file with blocking
					// errors still leaves NumAdmin stored while the step stays unvalidated.
					srvIdentification.Enregistrer(Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours);

                    // Continues for the stay-number option, or when there are no blocking errors;
                    // for example, with NbErreurB = 2 the import record and step validation are
                    // skipped.
                    if (Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.IdentSej == TypeIdentSejour.Sejour || ifIdentSej.FicImport.NbErreurB <= 0)
                    {

                        if (rdbNumeroAdministratif.Checked)
                        {
                            // Stores the chosen file path with a true flag for record 0; the
                            // stay-number branch stores an empty path with a false flag.
                            _ficImpSrv.EnregistrerFichierImporter(0, ifIdentSej.CheminTextBox, true, 0, 0, 0);
                        }
                        else
                        {
                            _ficImpSrv.EnregistrerFichierImporter(0, "", false, 0, 0, 0);
                        }

                        GererEtapeApresControles(true);

                        // The non-blocking-error message takes precedence; an administrative
                        // import with no errors shows no message at this point.
                        if (ifIdentSej.FicImport.NbErreurNB > 0)
                        {
                            MessageEnc.MessageInfo("Information", "Import réussi avec erreurs non bloquantes");
                        }
                        else if (rdbNumeroSejour.Checked)
                        {
                            MessageEnc.MessageInfo("Information", "Enregistrement effectué.");
                        }

                    }
                }
                catch (Exception ex)
                {
                    AfficherErreur(ex);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Détermine si le contrôle d'import est accessible
        /// </summary>
        private void rdbNumeroAdministratif_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The import control and the save button both follow the administrative option.
                ifIdentSej.Enabled = rdbNumeroAdministratif.Checked;
                btnEnregistrer.Enabled = rdbNumeroAdministratif.Checked;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Évenement : choix de l'identifiant sejour
        /// </summary>
        private void rdbNumeroSejour_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The import control follows the administrative option, so checking the stay
                // number disables it, while save follows the stay-number option.
                ifIdentSej.Enabled = rdbNumeroAdministratif.Checked;
                btnEnregistrer.Enabled = rdbNumeroSejour.Checked;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }
        #endregion

       
        #region Methode Privee

        /// <summary>
        /// Met à jour l'état de gestion de BD après une modification de la BD (import / suppression).
        /// </summary>
        private void GererEtapeApresControles(bool EtapeValide)
        {
            try
            {
                // A valid step is just marked validated; otherwise the current radio choice is
                // copied into the establishment, saved, and the step is marked as not validated.
                if (EtapeValide )
                {
                    _srvEtape.ValiderEtape(_etapeEnCours);
                }
                else
                {
                    // reporter le choix en cours dans l'établissement
                    if (rdbNumeroSejour.Checked)
                    {
						Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.IdentSej = TypeIdentSejour.Sejour;

                    }
                    else if (rdbNumeroAdministratif.Checked)
                    {
						Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.IdentSej = TypeIdentSejour.NumAdmin;
                    }
                    // enregistrer dans la bd
					_srvIdentification.Enregistrer(Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours);
                    // maj étape en cours : non validée
                    _srvEtape.MAJEtape(new Etape(_etapeEnCours, true, false));
                    // After the reset, the establishment-parameter step is validated again.
                    _srvEtape.ValiderEtape(EnumEtape.ParametrageEtablissement);
                }
            }
            catch (Exception ex)
            {
                // Errors are handled here through TraiterErreur, unlike the event handlers, which
                // use AfficherErreur.
                TraiterErreur(ex);
            }
        }

		/// <summary>
		/// Méthode d'import du fichier de correspondance des séjours
		/// </summary>
		private void ImporterFichierIdentSej()
		{
            // Récuperer les infos du fichier source
            Quatevia.ENCC.AramisBase.DOMAINE.FichierImport ficImpIdentSej = _ficImpSrv.ListeFichierImportInitial()[0];

  			// Checks the file whose path is in the import control's text box, and stores the
  			// result in DsControle for the import control to use.
  			Quatevia.ENCC.Aramis.Service.Fichier0_Srv srvFic0 = new Quatevia.ENCC.Aramis.Service.Fichier0_Srv();

			ifIdentSej.DsControle = srvFic0.ControleFichierIdentificationSejour(ifIdentSej.CheminTextBox);
			// Any blocking error resets the step; otherwise the step is validated, and ImportOK is
			// set on the first initial import record accordingly.
			if (ifIdentSej.DsControle.FichierEnControl.NbErreurB > 0)
			{
				GererEtapeApresControles(false);
                ficImpIdentSej.ImportOK = false;

			}
			else
			{
				// enregistrement des infos et maj des étapes
                GererEtapeApresControles(true);
                ficImpIdentSej.ImportOK = true;

			}
		}
	
		#endregion

        #region Code généré par le Concepteur de composants
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout; ifIdentSej's callbacks, record, report title and step are set
        /// in the constructor rather than here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucIdentificationSejour));
            this.btnEnregistrer = new System.Windows.Forms.Button();
            this.rdbNumeroSejour = new System.Windows.Forms.RadioButton();
            this.rdbNumeroAdministratif = new System.Windows.Forms.RadioButton();
            this.ofdFichier = new System.Windows.Forms.OpenFileDialog();
            this.lblTitre = new System.Windows.Forms.Label();
            this.ifIdentSej = new Quatevia.ENCC.AramisBase.IHM.ucImportFichier();
            this.SuspendLayout();
            // 
            // btnEnregistrer
            // 
            this.btnEnregistrer.Location = new System.Drawing.Point(296, 176);
            this.btnEnregistrer.Name = "btnEnregistrer";
            this.btnEnregistrer.Size = new System.Drawing.Size(75, 23);
            this.btnEnregistrer.TabIndex = 7;
            this.btnEnregistrer.Text = "Enregistrer";
            this.btnEnregistrer.UseVisualStyleBackColor = true;
            this.btnEnregistrer.Click += new System.EventHandler(this.btnEnregistrer_Click);
            // 
            // rdbNumeroSejour
            // 
            this.rdbNumeroSejour.AutoSize = true;
            this.rdbNumeroSejour.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.rdbNumeroSejour.Location = new System.Drawing.Point(1, 45);
            this.rdbNumeroSejour.Name = "rdbNumeroSejour";
            this.rdbNumeroSejour.Size = new System.Drawing.Size(257, 19);
            this.rdbNumeroSejour.TabIndex = 1;
            this.rdbNumeroSejour.TabStop = true;
            this.rdbNumeroSejour.Text = "Utilisation du numéro de séjour PMSI HAD";
            this.rdbNumeroSejour.UseVisualStyleBackColor = true;
            this.rdbNumeroSejour.CheckedChanged += new System.EventHandler(this.rdbNumeroSejour_CheckedChanged);
            // 
            // rdbNumeroAdministratif
            // 
            this.rdbNumeroAdministratif.AutoSize = true;
            this.rdbNumeroAdministratif.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.rdbNumeroAdministratif.Location = new System.Drawing.Point(1, 79);
            this.rdbNumeroAdministratif.Name = "rdbNumeroAdministratif";
            this.rdbNumeroAdministratif.Size = new System.Drawing.Size(212, 19);
            this.rdbNumeroAdministratif.TabIndex = 2;
            this.rdbNumeroAdministratif.TabStop = true;
            this.rdbNumeroAdministratif.Text = "Utilisation du numéro administratif";
            this.rdbNumeroAdministratif.UseVisualStyleBackColor = true;
            this.rdbNumeroAdministratif.CheckedChanged += new System.EventHandler(this.rdbNumeroAdministratif_CheckedChanged);
            // 
            // ofdFichier
            // 
            this.ofdFichier.FileName = "ofdFichier";
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.Location = new System.Drawing.Point(-1, 11);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(473, 20);
            this.lblTitre.TabIndex = 48;
            this.lblTitre.Text = "Identifiant séjour utilisé dans les fichiers complémentaires";
            // 
            // ifIdentSej
            // 
            this.ifIdentSej.BtEnregistrerVisible = false;
            this.ifIdentSej.CheminTextBox = "";
            this.ifIdentSej.EtapeEnCours = Quatevia.ENCC.AramisBase.DOMAINE.EnumEtape.ValidationEtBatch;
            this.ifIdentSej.FichierObligatoire = false;
            this.ifIdentSej.FicImport = null;
            this.ifIdentSej.Location = new System.Drawing.Point(0, 96);
            this.ifIdentSej.MethodeImport = null;
            this.ifIdentSej.Name = "ifIdentSej";
            this.ifIdentSej.NomFichierExportCSV = null;
            this.ifIdentSej.NomFichierHtml = null;
            this.ifIdentSej.Size = new System.Drawing.Size(733, 74);
            this.ifIdentSej.TabIndex = 51;
            this.ifIdentSej.TitreRapport = null;
            // 
            // ucIdentificationSejour
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ifIdentSej);
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.rdbNumeroAdministratif);
            this.Controls.Add(this.rdbNumeroSejour);
            this.Controls.Add(this.btnEnregistrer);
            this.Name = "ucIdentificationSejour";
            this.Size = new System.Drawing.Size(726, 204);
            this.Load += new System.EventHandler(this.IdentificationSejour_Load);
            this.Enter += new System.EventHandler(this.ucIdentificationSejour_Enter);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
