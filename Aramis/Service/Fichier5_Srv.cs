/*
 * Checks a semicolon-separated file of visits, each with a stay identifier, a date, an SA code and
 * a minute count, line by line against the stays returned by RPSSSrv. It records blocking errors
 * and warnings in a dsControle, and fills the SUIVI5 table only when no line was rejected.
 * ControleFichierSuivi5 drives the whole run: it recreates SUIVI5 before reading, keeps the valid
 * lines and per-SA counts in memory, then calls EnregistrerListe and builds two summary reports at
 * the end. RecupererFichierSuivi5 later reads the table back through TransformationEnListObjet,
 * whose column positions must follow the SELECT order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using System.IO;
using System.Collections;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Import service for input file number 5; it relies on inherited state such as the year
    /// bounds, the expected SA code list and the output directory.
    /// </summary>
    public class Fichier5_Srv : FicEntreeBase_Srv
    {
        /// <summary>
        /// Used both in the error file name and in the "F5-" prefix of every control code.
        /// </summary>
        public const Int32 ID_FIC = 5;

        //-------------------------------------------------------------------------
        //                          CONTROLE
        //-------------------------------------------------------------------------
        public dsControle ControleFichierSuivi5(string nomfichier)
        {
            //vérifier si le fichier erreur  est ouvert                
            string nomfichierErr = NOM_FIC_ERREUR + ID_FIC + ".csv";
            // The error CSV for this file is built from the shared error name plus the file
            // number, so each input file writes to its own error file.
            VerifierFichierOuvert(_nomRepFichiers + nomfichierErr);

            // Collects every error, warning and report for this file; it is saved in the finally
            // block whether the import succeeds or not.
            dsControle dscontrole = new dsControle();
            dscontrole.FichierEnControl = new FichierImport(ID_FIC, nomfichier);
            StreamReader myfile = null;

            RPSSSrv rpssSrv = new RPSSSrv();
            // Column positions in a split line; the fourth field is the minute count, which
            // matches the four-field check below.
            int indiceIdentSejour = 0;
            int indiceDate = 1;
            int indiceCodeSA = 2;
            int indiceNbMinPassage = 3;
            // Per-SA running totals for the end reports: the number of passages and the sum of
            // minutes.
            Dictionary<string, decimal> dicoPassageByCodeSA = new Dictionary<string, decimal>();
            Dictionary<string, decimal> dicoMinByCodeSA = new Dictionary<string, decimal>();

            bool erreurLigne = false; //parametre pour gerer les erreurs en fonctions de la ligne
            bool erreurImportationFichier = false; //parametre pour gerer les erreurs pour tout le fichier
            string prefix = "F" + ID_FIC + "-";
            int nbEnreg = 0;
            // Every well-formed SA code seen in the file, kept even for rejected lines, so the
            // after-loop check for missing SA codes only flags codes that never appear.
            ArrayList cleCodeSATrouvee = new ArrayList();

            List<Fichier5> lstFichier5 = new List<Fichier5>();
            List<RPSS> lstItem = new List<RPSS>();
            RPSS currentRpss = new RPSS();
            try
            {
                myfile = new StreamReader(nomfichier);
                string ligneFichier = null;

                // SUIVI5 is dropped and recreated before any line is read, so a failed or
                // cancelled import leaves the table empty rather than holding the previous file's
                // rows.
                CreationTable();

                while ((ligneFichier = myfile.ReadLine()) != null)
                {
                    Fichier5 fichier5 = new Fichier5();
                    // The stay list is renewed for each line, so the lookup below runs again for
                    // every line with a non-empty identifier.
                    lstItem = new List<RPSS>();
                    currentRpss = new RPSS();

                    erreurLigne = false;//initialisation du label erreur au debut
                    // The counter rises before the empty-line test, so blank lines still advance
                    // the record number reported with each error.
                    nbEnreg++;
                    ligneFichier = ligneFichier.Trim();
                    if (!String.IsNullOrEmpty(ligneFichier))
                    {
                        fichier5.Date = DateTime.MinValue;
                        // Delimiter and field-count failures mark the line as rejected, and the
                        // whole check block below is then skipped for it, including the per-SA
                        // tallies.
                        if (!(controledelimiteur(ligneFichier)))
                        {
                            AjouterErreurDsControl(ref dscontrole, prefix + "CG001", Controle.LIB_CG001, ligneFichier, true, nbEnreg);

                            erreurLigne = true;
                        }
                        else if (!controleNombreChamp(ligneFichier, 4))
                        {
                            AjouterErreurDsControl(ref dscontrole, prefix + "CG002", Controle.LIB_CG002, ligneFichier, true, nbEnreg);
                            erreurLigne = true;
                        }
                        // The split still runs on a rejected line, but its fields are only used
                        // when erreurLigne is still false.
                        string[] tabChamp = ligneFichier.Split(';');//pour recuperer tous les champs



                        Utils.TransformationParametre(ref tabChamp, ref ligneFichier);


                        //Identifiant sejour verification

                        Int32 nbMinPassageIntervenant = 0;

                        if (erreurLigne == false)
                        {
                            if (!(controlChampNonNull(tabChamp[indiceIdentSejour])))
                            {
                                AjouterErreurDsControl(ref dscontrole, prefix + "CG006", Controle.LIB_CG006, ligneFichier, true, nbEnreg);
                                erreurLigne = true;
                            }

                            else if (lstItem.Count <= 0 || (lstItem.Count > 0 && lstItem[0].NumsejourHAD != tabChamp[indiceIdentSejour]))
                            {
                                // The raw identifier is tried first; only when no stay matches is
                                // it uppercased and left-padded with zeros, to 9 characters for an
                                // HAD establishment and 20 otherwise, e.g. "123" becomes
                                // "000000123" under HAD.
                                lstItem = rpssSrv.ObtenirRpssParId(tabChamp[indiceIdentSejour]);
                                if (lstItem.Count == 0)
                                {
                                    if (Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.Statut == Statut.HAD)
                                    {
                                        lstItem = rpssSrv.ObtenirRpssParId(tabChamp[indiceIdentSejour].ToUpper().PadLeft(9, '0'));
                                    }
                                    else
                                    {
                                        lstItem = rpssSrv.ObtenirRpssParId(tabChamp[indiceIdentSejour].ToUpper().PadLeft(20, '0'));
                                    }
                                    if (lstItem.Count == 0)
                                    {
                                        AjouterErreurDsControl(ref dscontrole, prefix + "CG007", Controle.LIB_CG007, ligneFichier, true, nbEnreg);
                                        erreurLigne = true;
                                    }
                                    else
                                    {
                                        if (Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.Statut == Statut.HAD)
                                        {
                                            // The padded form that found the stays is the one
                                            // stored, so the saved identifier matches the stay
                                            // records.
                                            fichier5.IdentSejour = tabChamp[indiceIdentSejour].ToUpper().PadLeft(9, '0');
                                        }
                                        else
                                        {
                                            fichier5.IdentSejour = tabChamp[indiceIdentSejour].ToUpper().PadLeft(20, '0');
                                        }
                                        fichier5.NumSequentiel = lstItem[0].NumSequentielSejour;
                                    }
                                }
                                else
                                {
                                    fichier5.IdentSejour = tabChamp[indiceIdentSejour];
                                    fichier5.NumSequentiel = lstItem[0].NumSequentielSejour;
                                }
                            }


                            // Date checks need the stay records, so they are skipped when the
                            // identifier was empty or matched nothing.
                            if (lstItem.Count > 0)
                            {

                                //date verification

                                if (tabChamp[indiceDate] == string.Empty)
                                {
                                    AjouterErreurDsControl(ref dscontrole, prefix + "C01", string.Format(Controle.DATE_MANQ, " de passage"), ligneFichier, true, nbEnreg);
                                    erreurLigne = true;
                                }
                                else if (!controlDate(tabChamp[indiceDate]))
                                {
                                    AjouterErreurDsControl(ref dscontrole, prefix + "CG003", Controle.LIB_CG003, ligneFichier, true, nbEnreg);
                                    erreurLigne = true;
                                }
                                else
                                {
                                    // The field is read as ddMMyyyy and rewritten as dd/MM/yyyy
                                    // before DateTime.Parse, so the parse relies on the current
                                    // culture reading day first; controlDate has already vetted
                                    // the field.
                                    fichier5.Date = DateTime.Parse(tabChamp[indiceDate].Substring(0, 2) + "/" + tabChamp[indiceDate].Substring(2, 2) + "/" + tabChamp[indiceDate].Substring(4, 4));

                                    //verif avec date sej sej 
                                    currentRpss = lstItem[0];
                                    foreach (RPSS rpss in lstItem)
                                    {
                                        // Picks the first sequence whose entry is on or before the
                                        // visit and whose exit is either unset or on or after it.
                                        if (fichier5.Date >= rpss.DateEntreeSequence)
                                        {
                                            if (rpss.DateSortieSequence == default(DateTime) || fichier5.Date <= rpss.DateSortieSequence)
                                            {
                                                currentRpss = rpss;
                                                fichier5.NumSequence = currentRpss.NumSequence;

                                                break;
                                            }
                                        }
                                    }

                                    // A date before the year's lower bound is only a warning; the
                                    // line is still kept.
                                    if (fichier5.Date < _dateMinAnnee)
                                    {
                                        AjouterErreurDsControl(ref dscontrole, prefix + "C08", string.Format(Controle.DATE_INF_MINI, "de passage ") + _annee, ligneFichier, false, nbEnreg);
                                    }
                                    else if (fichier5.Date > _dateMaxAnnee)
                                    {
                                        // A date past the year's upper bound rejects the line only
                                        // when the stay has no end (exit equals
                                        // DateTime.MaxValue); for a finished stay it is a warning.
                                        if (currentRpss.DateSortieSejour == DateTime.MaxValue)
                                        {
                                            AjouterErreurDsControl(ref dscontrole, prefix + "C06", string.Format(Controle.SEJ_NON_TER_DATE_SUP_MAXI, "de passage") + _annee, ligneFichier, true, nbEnreg);
                                            erreurLigne = true;
                                        }
                                        else
                                        {
                                            AjouterErreurDsControl(ref dscontrole, prefix + "C07", string.Format(Controle.SEJ_TER_DATE_SUP_MAX, "de passage") + _annee, ligneFichier, false, nbEnreg);
                                        }
                                    }
                                    // A visit after the stay's end is only a warning here; the
                                    // stricter 60-day rule follows.
                                    if (currentRpss.DateSortieSejour != DateTime.MaxValue && fichier5.Date > currentRpss.DateSortieSejour)
                                    {
                                        AjouterErreurDsControl(ref dscontrole, prefix + "C11", Controle.DATE_SUP_SORTIE + " (" + currentRpss.DateSortieSejour.ToShortDateString() + ")", ligneFichier, false, nbEnreg);
                                    }

                                    if (fichier5.Date < currentRpss.DateEntreeSejour)
                                    {
                                        AjouterErreurDsControl(ref dscontrole, prefix + "C02", string.Format(Controle.DATE_PAS_DANS_SEJ, " de passage") + " (du " + currentRpss.DateEntreeSejour.ToShortDateString() + " au " + currentRpss.DateSortieSejour.ToShortDateString() + ")", ligneFichier, false, nbEnreg);
                                    }

                                    if (currentRpss.DateSortieSejour != DateTime.MaxValue)
                                    {
                                        // Rejects a visit more than 60 days after the stay's end:
                                        // with end day D, a visit on D+60 gives only the C11
                                        // warning, while D+61 also gives C12 and the line is
                                        // dropped.
                                        if (fichier5.Date > currentRpss.DateSortieSejour.AddDays(60))
                                        {
                                            AjouterErreurDsControl(ref dscontrole, prefix + "C12", Controle.DATE_SUP60 + " (date début de séjour " + currentRpss.DateEntreeSejour.ToShortDateString() + "date de fin de séjour" + currentRpss.DateSortieSejour.ToShortDateString()+")", ligneFichier, true, nbEnreg);
                                            erreurLigne = true;                                        
                                        }

                                    }

                                    if (currentRpss.DateEntreeSejour != DateTime.MinValue)
                                    {
                                        // Likewise, a visit more than 30 days before the stay's
                                        // start is rejected, while one 1 to 30 days earlier only
                                        // raises the C02 warning.
                                        if (fichier5.Date < currentRpss.DateEntreeSejour.AddDays(-30))
                                        {
                                            AjouterErreurDsControl(ref dscontrole, prefix + "C13", Controle.DATE_ANT30 + " (date début de séjour " + currentRpss.DateEntreeSejour.ToShortDateString() + "date de fin de séjour" + currentRpss.DateSortieSejour.ToShortDateString() + ")", ligneFichier, true, nbEnreg);
                                            erreurLigne = true;
                                        }
                                    }                               
                                }
                            }

                            //Code Sa Intervenant
                            string codeSAIntervenant = tabChamp[indiceCodeSA];
                            // A badly formed SA code rejects the line; a well-formed one is
                            // recorded as seen even if the line fails later.
                            if (!controlFormatSa(codeSAIntervenant))
                            {
                                AjouterErreurDsControl(ref dscontrole, prefix + "CG005", Controle.LIB_CG005, ligneFichier, true, nbEnreg);
                                erreurLigne = true;
                            }
                            else
                            {
                                if (!cleCodeSATrouvee.Contains(codeSAIntervenant))
                                {
                                    cleCodeSATrouvee.Add(codeSAIntervenant);
                                }
                                fichier5.CodeSA = codeSAIntervenant;
                            }
                        

                            // Minute and declared-SA checks run only for lines with no error so
                            // far.
                            if (!erreurLigne)
                            {
                                //nombre minutes verification
                                nbMinPassageIntervenant = 0;
                                // An empty minute field is a warning only, and NbMinute stays 0
                                // for the saved row.
                                if (tabChamp[indiceNbMinPassage] == string.Empty)
                                {
                                    AjouterErreurDsControl(ref dscontrole, prefix + "C09", Controle.NB_MIN_MANQ, ligneFichier, false, nbEnreg);
                                }
                                else if (tabChamp[indiceNbMinPassage] == string.Empty || !Int32.TryParse(tabChamp[indiceNbMinPassage], out nbMinPassageIntervenant) || nbMinPassageIntervenant <= 0)
                                {
                                    // A non-numeric value or a value of zero or less rejects the
                                    // line; TryParse leaves the count at 0 on failure, so the
                                    // running total adds nothing for it.
                                    AjouterErreurDsControl(ref dscontrole, prefix + "C03", Controle.NB_MIN_MANQ_INVALIDE, ligneFichier, true, nbEnreg);
                                    erreurLigne = true;
                                }
                                else
                                {
                                    fichier5.NbMinute = nbMinPassageIntervenant;
                                }

                                // Counts above 480 minutes are kept but flagged with a warning.
                                if (nbMinPassageIntervenant > 480)
                                {
                                    AjouterErreurDsControl(ref dscontrole, prefix + "C10", Controle.NB_MIN_SUP_420, ligneFichier, false, nbEnreg);
                                }

                                //Controle liste des SA intervenant
                                if (!_codesSAArcanhSalarie.Contains(codeSAIntervenant))
                                {
                                    AjouterErreurDsControl(ref dscontrole, prefix + "C04", Controle.SA_INTERV_NON_DECLARE, ligneFichier, true, nbEnreg);
                                    erreurLigne = true;
                                }
                            }


                        
                            //Somme Nomber de minutes par code sa
                            if (dicoPassageByCodeSA.ContainsKey(tabChamp[indiceCodeSA]))
                            {
                                dicoPassageByCodeSA[tabChamp[indiceCodeSA]]++;
                            }
                            else
                            {
                                dicoPassageByCodeSA.Add(tabChamp[indiceCodeSA], 1);
                            }

                            if (dicoMinByCodeSA.ContainsKey(tabChamp[indiceCodeSA]))
                            {
                                dicoMinByCodeSA[tabChamp[indiceCodeSA]] += nbMinPassageIntervenant;
                            }
                            else
                            {
                                dicoMinByCodeSA.Add(tabChamp[indiceCodeSA], nbMinPassageIntervenant);
                            }


                            // Only lines with no blocking error are queued for insertion.
                            if (!erreurLigne)
                            {
                                lstFichier5.Add(fichier5);
                            }
                        }

                        // verifier si le fichier contient des lignes avec des erreurs 
                        //si oui alors erreurImportationFichier  doit prendre la valeurVRAI pour ne pas alimenter les tables et ne pas envoyer le fichier                

                        erreurImportationFichier = erreurImportationFichier ? true : erreurLigne;
                    }
                }

                // Missing-SA warnings get record numbers -1, -2 and so on, which cannot clash with
                // real line numbers, since those start at 1.
                int nbError = 0;

                //Controle des SA qui ne sont pas presents
                foreach (string codeSA in _codesSAArcanhSalarie)
                {
                    bool trouve = false;
                    if (cleCodeSATrouvee.Contains(codeSA))
                    {
                        trouve = true;
                    }
                    if (!trouve)
                    {
                        nbError--;
                        AjouterErreurDsControl(ref dscontrole, prefix + "C05", Controle.SA_INTERV_NON_PRESENT, codeSA, false, nbError);
                    }
                }

                // The table is filled and the R011 (passages per SA) and R012 (minutes per SA)
                // reports are built only when no line was rejected.
                if (!erreurImportationFichier)
                {
                    // EnregistrerListe recreates SUIVI5 again before inserting, so the table ends
                    // up with exactly this file's accepted rows.
                    EnregistrerListe(lstFichier5);
                    Rapport rapport = new Rapport();
                    rapport.NumRapport = "R011";
                    rapport.Description = "Nombre total de passage par SA intervenants";
                    DataTable dt = new DataTable();
                    dt.Columns.Add("SA intervenant");
                    dt.Columns.Add("Passages");
                    foreach (string key in dicoPassageByCodeSA.Keys)
                    {
                        dt.Rows.Add(new object[] { key, dicoPassageByCodeSA[key] });
                    }
                    rapport.DonneesRapport = dt;
                    AjouterRapportDsControl(ref dscontrole, rapport);

                    rapport = new Rapport();
                    rapport.NumRapport = "R012";
                    rapport.Description = "Nombre total de minutes par SA intervenants";
                    dt = new DataTable();
                    dt.Columns.Add("SA intervenant");
                    dt.Columns.Add("Minutes");
                    foreach (string key in dicoMinByCodeSA.Keys)
                    {
                        dt.Rows.Add(new object[] { key, dicoMinByCodeSA[key] });
                    }
                    rapport.DonneesRapport = dt;
                    AjouterRapportDsControl(ref dscontrole, rapport);
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancellation is swallowed after flagging the import as failed, so the control
                // data is still saved and returned.
                erreurImportationFichier = true;
            }
            catch (Exception ex)
            {
                erreurImportationFichier = true;
                // Any other failure is wrapped and rethrown, but the finally block still saves the
                // control data and closes the reader first.
                throw new AramisException(ex, "ControleFichierSuivi5");
            }
            finally
            {
                // Runs on every path: it saves the errors with the failure flag and the record
                // count, then closes the file and calls ValiderImportFichiersEntree.
                EnregistrerDsControl(dscontrole, erreurImportationFichier, nbEnreg, nomfichierErr);
                if (myfile != null)
                {
                    myfile.Close();
                }
                ValiderImportFichiersEntree();
            }


            // Reached only when no exception was rethrown; the cleaned control set is what the
            // caller gets back.
            SupprimerLibelleErreurPerso(ref dscontrole);
            return dscontrole;
        }

        /// <summary>
        /// Drops and recreates SUIVI5, then inserts every item in one batch call; the ChampFormat
        /// names are matched to the @ parameters of the INSERT.
        /// </summary>
        public void EnregistrerListe(List<Fichier5> lst)
        {
            try
            {
                CreationTable();
                List<Format> lstFormat = new List<Format>();
                foreach (Fichier5 item in lst)
                {
                    Format format = new Format();

                    format.ChampFormat.Add(new ChampFormat("IdentSej", 0, 0, DbType.String, item.IdentSejour, null));
                    format.ChampFormat.Add(new ChampFormat("Date", 2, 0, DbType.DateTime, item.Date, null));
                    format.ChampFormat.Add(new ChampFormat("Intervenant", 3, 0, DbType.String, item.CodeSA, null));
                    format.ChampFormat.Add(new ChampFormat("NbMinute", 4, 0, DbType.Int32, item.NbMinute, null));
                    format.ChampFormat.Add(new ChampFormat("NumSequentiel",  0, 0, DbType.String, item.NumSequentiel, null));
                    format.ChampFormat.Add(new ChampFormat("NumSequence", 0, 0, DbType.String, item.NumSequence, null));
                    lstFormat.Add(format);
                }

                // Insertion reports failure by returning false; this is turned into an exception
                // that carries the query text, and the catch wraps it in AramisException.
                if (!(Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.Insertion("INSERT into SUIVI5 (IdentSej, Date, Intervenant, NBMInute, NumSequentiel, NumSequence) values (@IdentSej, @Date, @Intervenant, @NBMInute, @NumSequentiel, @NumSequence)", lstFormat)))
                {
                    throw new Exception(string.Format(Quatevia.ENCC.AramisBase.DOMAINE.Message.ERREUR_INSERTION_TABLE, "INSERT into SUIVI5 (IdentSej, Date, Intervenant, NBMInute, NumSequentiel, NumSequence) values (@IdentSej, @Date, @Intervenant, @NBMInute, @NumSequentiel, @NumSequence)"));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerListeChargeMatMed");
            }
        }

        /// <summary>
        /// Returns an empty list rather than failing when SUIVI5 has not been created yet.
        /// </summary>
        public List<Fichier5> RecupererFichierSuivi5()
        {
            try
            {
                if (Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.VerificationTableExist("SUIVI5"))
                {
                    // The SELECT column order fixes the positions read by
                    // TransformationEnListObjet; changing one means changing the other.
                    return TransformationEnListObjet((Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.Selection("SELECT id, IdentSej, Date, Intervenant, NBMInute, NumSequentiel, NumSequence  from SUIVI5;")));
                }
                else
                {
                    return new List<Fichier5>();
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererFichierSuivi5");
            }
        }

        /// <summary>
        /// Maps each row positionally: id, identifier, date, SA code, minutes, sequential number,
        /// sequence number; a conversion failure on any row aborts the whole list.
        /// </summary>
        private List<Fichier5> TransformationEnListObjet(List<List<object>> list)
        {
            List<Fichier5> lst = new List<Fichier5>();
            try
            {
                foreach (List<object> item in list)
                {
                    Fichier5 fich = new Fichier5();
                    fich.Id = Convert.ToInt32(item[0]);
                    fich.IdentSejour = Convert.ToString(item[1]);
                    fich.Date = Convert.ToDateTime(item[2]);
                    fich.CodeSA = Convert.ToString(item[3]);
                    fich.NbMinute = Convert.ToInt32(item[4]);
                    fich.NumSequentiel = Convert.ToString(item[5]);
                    fich.NumSequence = Convert.ToString(item[6]);
                    lst.Add(fich);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformationEnListObjet");
            }
            return lst;
        }

        /// <summary>
        /// Shared by the check and the save steps: any existing SUIVI5 is dropped first, and a
        /// failed drop or create throws, which stops the import.
        /// </summary>
        private void CreationTable()
        {
            if (Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.VerificationTableExist("SUIVI5"))
            {
                if (!(Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.DropTable(string.Format(Quatevia.ENCC.AramisBase.SERVICE.Requete.DROP_TABLE, "SUIVI5"))))
                {
                    throw new Exception("Problème suppression table SUIVI5");
                }
            }

            // IdentSej is sized for the 20-character padded identifier and indexed for lookups by
            // stay; id is assigned by the database.
            if (!Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.CreationNouvelleTable("CREATE TABLE SUIVI5 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20),  Date DateTime, Intervenant VARCHAR(20), NBMinute INTEGER, NumSequentiel varchar(5), NumSequence varchar(4)); CREATE INDEX IDX_SUIVI5_IDENT_SEJ on SUIVI5 (IdentSej);"))
            {
                throw new Exception("Problème création table SUIVI5");
            }
        }
    }

    /// <summary>
    /// Holds one accepted visit line, both in memory during the check and when read back from
    /// SUIVI5.
    /// </summary>
    public class Fichier5
    {
        public int Id = 0;
        public string IdentSejour = "";
        /// <summary>
        /// DateTime.MinValue means the date was never parsed for this line.
        /// </summary>
        public DateTime Date = DateTime.MinValue;
        public string CodeSA = "";
        public int NbMinute = 0;
        /// <summary>
        /// Filled from the first stay record found for the identifier, while NumSequence comes from
        /// the sequence that contains the visit date.
        /// </summary>
        public string NumSequentiel = "";
        public string NumSequence = "";
    }
}
