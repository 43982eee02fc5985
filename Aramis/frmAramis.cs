using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.Aramis
{
    /// <summary>
    /// frmAramis est la Header de l'application HAD, elle h\u00E9rite de frmAramisBase.
    /// </summary>
    public class frmAramis : Quatevia.ENCC.AramisBase.IHM.frmAramisBase
    {
        private System.ComponentModel.IContainer components;

        #region "Constructeur"

        /// <summary>
        /// Cr\u00E9e un nouveau formulaire de type frmAramis.
        /// </summary>
        public frmAramis()
            : base()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Cr\u00E9e un nouveau formulaire de type frmAramis en pr\u00E9cisant le nom du fichier XML du menu.
        /// </summary>
        /// <param name="menuXML">Le chemin du fichier XML du menu.</param>
        public frmAramis(string menuXML)
            : base(menuXML)
        {
            InitializeComponent();
        }

        #endregion

        #region "M\u00E9thodes"

        /// <summary>
        /// Recalcul la signature.
        /// </summary>
        /// <param name="environnementPMSI">Environement PMSI.</param>
        public override string CalcCtlVersion(string environnementPMSI)
        {
            string majSignatureActuelle, strCtl;
            string[] strFichiers = null;            
                        
            try
            {
                // A non-empty PMSI environment takes precedence: its upper-cased value is returned
                // as the signature and no file is read.
                if (!String.IsNullOrEmpty(environnementPMSI))
                {
                    strCtl = environnementPMSI.ToUpper();
                }
                else
                {
                    //Calcul de la signature de l'application en fonction des fichiers sp\u00E9cifi\u00E9es
                    majSignatureActuelle = System.Reflection.Assembly.GetEntryAssembly().ManifestModule.Name;
                    // Every path is rooted in the startup folder, and the first two follow the
                    // entry module's file name, so "X.exe" gives "X.exe" and "X.exe.config". This
                    // exact list, in this order, is what CalculVersion receives, so adding,
                    // removing or reordering a file changes its input.
                    strFichiers = new string[] {
                                    System.Windows.Forms.Application.StartupPath + @"\" + majSignatureActuelle,
                                    System.Windows.Forms.Application.StartupPath + @"\" + majSignatureActuelle + @".config",
                                    System.Windows.Forms.Application.StartupPath + @"\Atih.ENCC.Aramis.DOMAINE.dll",
                                    System.Windows.Forms.Application.StartupPath + @"\Atih.ENCC.Aramis.Service.dll",
                                    System.Windows.Forms.Application.StartupPath + @"\Atih.ENCC.AramisBase.dll",
                                    System.Windows.Forms.Application.StartupPath + @"\Atih.ePOP3.dll",
                                    System.Windows.Forms.Application.StartupPath + @"\Atih.ePmsiInfo.dll",
                                    System.Windows.Forms.Application.StartupPath + @"\Atih.ControlIntegrite.dll",
                                    System.Windows.Forms.Application.StartupPath + @"\Atih.Outils.ParamRep.dll" ,
                                    System.Windows.Forms.Application.StartupPath + @"\Atih.Outils.ZipLib.dll",                                    
                                    System.Windows.Forms.Application.StartupPath + @"\log4net.dll",
                                    System.Windows.Forms.Application.StartupPath + @"\System.Data.SQLite.dll",
                                    System.Windows.Forms.Application.StartupPath + @"\ZipForge2003.dll"
                    };

                    strCtl = Quatevia.ControlIntegrite.ControlIntegrite.CalculVersion(strFichiers);
                }

                return strCtl;
            }
            catch (Exception ex)
            {
                
                // Any failure here surfaces as an AramisException carrying the original message,
                // including a null entry assembly when the process is started from unmanaged code,
                // or an error inside CalculVersion.
                throw new AramisException("Une erreur s'est produite lors du calcul de la signature d'Aramis : " + ex.Message, "CalcCtlVersion");
            }
            finally
            {
                strFichiers = null;
            }
        }

        /// <summary>
        /// Initialise la base de donn\u00E9es de l'\u00E9tablissement.
        /// </summary>
        public override void InitBaseEtab()
        {
            // The version check runs before the Etape table is created. Errors from either step go
            // to TraiterErreur instead of propagating to the caller.
            try
            {
                //G\u00E9rer la version du logiciel pour la compatibilit\u00E9 ascendante des donn\u00E9es
                GererVersionHAD();

                //Cr\u00E9er la table Etape
                EtapeSrv etapeSrv = new EtapeSrv();                
                etapeSrv.CreationTableEtape();                
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        /// <summary>
        /// \u00C9crit la version du logiciel dans la base pour vérifier la compatibilité ascendante des données.
        /// </summary>
        public void GererVersionHAD() 
        {
            try
            {
                //Obtenir la version de l'application.
                Version versionAppli = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;

                Version versionDonnee;
                //Obtenir la version actuelle des données.
                ParamSrv paramSrv = new ParamSrv();
                // An empty value or "-1" means there is no usable stored version, so the
                // application version is written without any comparison.
                string versionActuelle = paramSrv.ObtenirVersionLogiciel();

                //V\u00E9rifier que la version doit se mettre \u00E0 jour(table vide, annul\u00E9 ou version p\u00E9rim\u00E9e).
                if (String.IsNullOrEmpty(versionActuelle) || versionActuelle == "-1")
                {
                    //Ecrire la version du logiciel.
                    paramSrv.EnregistrerVersionLogiciel(versionAppli.ToString());
                }
                else
                {
                    versionDonnee = new Version(versionActuelle);

                    //Si la version de la base de donn\u00E9e est sup\u00E9rieure - on arr\u00EAte l'application
                    if (versionDonnee > versionAppli)
                    {
                        string message = "La version de vos donn\u00E9es est plus r\u00E9cente que la version du logiciel. "
                            + "Vous devez installer la derni\u00E8re version du logiciel pour continuer."
                            + "\nVersion de la base de donn\u00E9es : " + versionDonnee.ToString()
                            + "\nVersion du logiciel : " + versionAppli.ToString();

                        // The user is warned before the form closes and the exception is raised.
                        MessageEnc.MessageError(this.Text, message);
                        this.Close();
                        // This exception is caught by this method's own catch and handed to
                        // TraiterErreur, so it does not reach InitBaseEtab.
                        throw new AramisException(message, this.Text);
                    }
                    else
                    {
                        //Ecrire la version du logiciel.
                        paramSrv.EnregistrerVersionLogiciel(versionAppli.ToString());
                    }
                }
            }
            catch (Exception ex)
            {                
                TraiterErreur(ex);
            }
        }


        #endregion

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// 
        /// </summary>
        /// <param name="disposing">True si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer Method
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAramis));
            this.SuspendLayout();            
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmAramis";
            this.Text = "Aramis";
            this.ResumeLayout(false);                       
        }

        #endregion
    }
}
