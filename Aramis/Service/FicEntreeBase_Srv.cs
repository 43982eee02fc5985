#region Using Directives
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.IHM;
using System.IO;
using System.Data;
using Quatevia.ENCC.AramisBase.Common;
using System.Configuration;
using System.Collections;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.DOMAINE;
#endregion

namespace Quatevia.ENCC.Aramis.Service
{

    /// <summary>
    /// Base for the file-import controls. It loads the year bounds and the SA code lists once per
    /// instance, for use while lines are checked.
    /// </summary>
    public class FicEntreeBase_Srv : ControlerSrv
    {
        #region constantes
        //CODE POUR CONTROLE HONO EXTERNE DANS FICHIER 9
        public const string CODE_SA_HORS_COMPTA = "935310204";        
        public const string NOM_FIC_ERREUR = "ErreurFichier";        
        #endregion

        #region Variables

        /// <summary>
        /// These lists are static, but every constructor call clears and reloads them, so the last
        /// instance built sets the content that all instances see.
        /// </summary>
        protected static ArrayList _codesSAArcanh;
        protected static ArrayList _codesSAArcanhSalarie;
        protected static ArrayList _codesSAArcanhLiberal;
        protected static ArrayList _codesSAMT;
        protected int _annee;
        protected DateTime _dateMinAnnee;
        protected DateTime _dateMaxAnnee;
        //>issue 03585
        protected static Dictionary<string, RPSS> _listIdentifiantPMSI;

        //<< issue 03562 : séparation entre le fichier 2 et des suivants

        protected string _nomRepFichiers
        {
            get
            {
                // The configured folder is appended without a separator, so the REP_FICHIERS value
                // must supply one.
                return Etat.EtabEnCours.CheminEtablissement + ConfigurationSettings.AppSettings["REP_FICHIERS"];
            }
        }

        #endregion

        public FicEntreeBase_Srv()
        {
            _annee = Etat.ANNEE_EN_COURS;
            
            if (Etat.EtabEnCours != null && !string.IsNullOrEmpty(Etat.EtabEnCours.Annee))
            {
                int.TryParse(Etat.EtabEnCours.Annee, out _annee);
            }

            // The bounds cover the whole year. For 2023 they run from 01/01/2023 00:00 to
            // 31/12/2023 00:00, so a value later on 31 December compares greater than the maximum.
            _dateMinAnnee = new DateTime(_annee, 1, 1);
            _dateMaxAnnee = new DateTime(_annee, 12, 31);

            //Chargement de la liste des Sa issue d'Arcanh
            _codesSAArcanh = new ArrayList();
            _codesSAArcanhSalarie = new ArrayList();
            _codesSAArcanhLiberal = new ArrayList();
            _codesSAMT = new ArrayList();
            List<Quatevia.ENCC.AramisBase.DOMAINE.SA> listSaArc = new SaSrv().RecupererTouteSA();
            foreach (Quatevia.ENCC.AramisBase.DOMAINE.SA sa in listSaArc)
            {
                // Every SA goes into the full list. The subsets are exclusive and tested in order:
                // an MT counting SA never reaches the minutes or amounts lists, and an SA with any
                // other SuiviSejourHad value stays only in the full list.
                _codesSAArcanh.Add(sa.Numero);
                if (sa.Type == TypeSA.SA_COMPTAGE_MT)
                {
                    _codesSAMT.Add(sa.Numero);
                }
                else if (sa.SuiviSejourHad == "SUIVI_MINUTES")
                {
                    _codesSAArcanhSalarie.Add(sa.Numero);
                }
                else if (sa.SuiviSejourHad == "SUIVI_MONTANTS")
                {
                    _codesSAArcanhLiberal.Add(sa.Numero);
                }
            }
        }

        #region Propriétés
        /// <summary>
        /// //>issue 03585
        /// </summary>
        public static Dictionary<string, RPSS> ListIdentifiantPMSI
        {
            get
            {
                // The cache belongs to one FINESS. Switching establishment drops it so identifiers
                // from another establishment are never matched.
                if (_finessEnCoursIdentifiantPMSI != Etat.EtabEnCours.FINESS)
                {
                    _listIdentifiantPMSI = null;
                }

                // An empty dictionary is treated like a missing one, so it is rebuilt on every
                // access until it holds entries.
                if (_listIdentifiantPMSI == null || _listIdentifiantPMSI.Count<=0)
                {
                    //Pour init la variable, on en peut pas le faire en static dans le new d'un constructeur
                    new TRASrv();
                    _listIdentifiantPMSI = new Dictionary<string, RPSS>();
                    // The FINESS is recorded so that the next access can detect a change of
                    // establishment.
                    _finessEnCoursIdentifiantPMSI = Etat.EtabEnCours.FINESS;
                }
                return _listIdentifiantPMSI;
            }
            set
            {
                _listIdentifiantPMSI = value;
                
            }
        }
        #endregion


        protected static string _finessEnCoursIdentifiantPMSI = "";

        #region Méthodes

        /// <summary>
        ///      //>issue 03585
        //on sort la méthode appelé dans certains contole fichier, pour ne pas rappeler la requete sur la base
        //à chaque ligne du fichier
        /// </summary>
        protected string ControlerIdentifiantPMSI(string finess, string ident, string ligne, int numeroligne, ref dsControle dsControl, ref bool bBloquant)
        {
            // si l'identifiant renseigné ne correspond pas à un identifiant de séjour

            if (!ListIdentifiantPMSI.ContainsKey(finess + "|" + ident.ToUpper()))
            {
                
                // Keys have the form "FINESS|IDENT" in upper case. When the exact identifier is
                // missing, it is left-padded with zeros and tried again. With PSPH status, "1234"
                // becomes "000001234". PadLeft never shortens a longer value.
                int taille = 20;

                if (Etat.EtabEnCours.Statut == Statut.PSPH)
                {
                    taille = 9;
                }

                //si on complète le numséjour PMSI sur une certaine longueeur on voit si il existe en base
                //pour voir si l'idpmsi complété est utilisé
                //Cela permet alors de renvoyer l'Idpmsi complété pour le stocker dans le FIC1

                if (!ListIdentifiantPMSI.ContainsKey(finess + "|" + ident.ToUpper().PadLeft(taille, '0')))
                {
                    //Aucun séjour pmsi trouvé, Affichage du message dans le fichier de contrôle d'erreur.
                    AjouterErreurDsControl(ref dsControl, "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007, ligne, true, numeroligne);
                    // This flag is only ever set to true here, so the caller must start it at
                    // false.
                    bBloquant = true;
                }
                else
                {
                    // The padded form is returned so that the stored value matches the PMSI
                    // identifier.
                    return ident.ToUpper().PadLeft(taille, '0');
                    //si on a trouvé le ident de séjour de la table 1, on complète l'ident avec des 0 pour correspondre à l'identifiant PMSI
                }
            }
            else
            {
                //Ok, on renvoie l'identifiant du séjour pmsi (id trouvé dans la table 1);

                return ident.Trim().ToUpper();

            }
            // An empty result means no stay matched. The CG007 error has already been recorded at
            // this point.
            return "";
        }

        /// <summary>
        /// Une fois les imports fichiers obtenus on fait l'étape de validation
        /// Cette méthode issue de FicEntree est mutualisé entre fichier 2, 3 et 8 de chomage et HAD
        /// //>issue 03543
        /// </summary>
        public void ValiderImportFichiersEntree()
        {
            try
            {
                //Validation de l'étape
                EtapeSrv serviceEtape = new EtapeSrv();
                // The step is validated only when every import is OK. Otherwise it is marked as
                // not valid, and the menu is refreshed afterwards to show the new state.
                if (new Quatevia.ENCC.AramisBase.SERVICE.FichierImportSrv().VerifImportToutOk())
                {
                    serviceEtape.ValiderEtape(EnumEtape.IMPORT_FICHIERS_ENTREES);
                }
                else
                {
                    serviceEtape.MAJEtape(new Etape(EnumEtape.ETAPE_IMPORT_NONVALIDE, false));
                }

                TreeViewMenu vue = TreeViewMenu.GetInstance();
                vue.GererAffichageMenu();
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ValiderImportFichiersEntree");
            }
        }

        public void VerifierFichierOuvert(string nomFic)
        {
            StreamWriter sw = null;
            try
            {
                // A missing file passes without error.
                if (File.Exists(nomFic))
                {
                    // Opening with append set to false empties an existing file, even when nothing
                    // else holds it. An IOException here means another process has it open.
                    sw = new StreamWriter(nomFic, false, System.Text.Encoding.Default);
                }
            }
            catch (IOException)
            {
                //Vérifier si le fichier des détails d'erreurs est ouvert.
                throw new AramisInfoException("Veuillez fermer le fichier des détails d'erreurs.", "Fichier détails des erreurs");
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }



        protected void SupprimerLibelleErreurPerso(ref dsControle ds)
        {
            try
            {
                foreach (DataRow syntheseErreur in ds.ERREUR_SYNTHESE.Rows)
                {
                    // Each synthesis label is rewritten in place in the dataset.
                    syntheseErreur[ds.ERREUR_SYNTHESE.LibelleColumn] = SupprimerLibelleErreurPerso(syntheseErreur[ds.ERREUR_SYNTHESE.LibelleColumn].ToString());
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SupprimerLibelleErreurPerso");
            }
        }

        /// <summary>
        /// Issue 03250 supprimer la mention des dates dans le libellé paramétrique d'une erreur
        /// </summary>        
        public static string SupprimerLibelleErreurPerso(string lib)
        {
            try
            {
                Regex expDate = new Regex("(\\d{2})/(\\d{2})/(\\d{4})");
                // The leading space and the parentheses are part of the match, so "Date invalide
                // (12/03/2021)" becomes "Date invalide". The single-date pattern cannot match the
                // period form, because "du " comes before the digits.
                Regex expSortie = new Regex("( \\()(\\d{2})/(\\d{2})/(\\d{4})\\)");
                Regex expPeriode = new Regex("( \\(du )(\\d{2})/(\\d{2})/(\\d{4})( au )(\\d{2})/(\\d{2})/(\\d{4})\\)");

                //si dates dans le libellé
                if (expDate.IsMatch(lib))
                {
                    // The single-date form takes precedence. When it matches, period mentions in
                    // the same label are left in place. A null label makes IsMatch throw, and that
                    // error is wrapped below.
                    if (expSortie.IsMatch(lib))
                    {
                        //suppression de la date entre parenthèses
                        lib = expSortie.Replace(lib, "");
                    }
                    else if (expPeriode.IsMatch(lib))
                    {
                        //suppression de période ( (du jj/mm/aaaa au jj/mm/aaaa) )
                        lib = expPeriode.Replace(lib, "");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SupprimerLibelleErreurPerso");
            }
            return lib;
        }

        #endregion
    }
}
