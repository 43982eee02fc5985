/*
 * Validates a semicolon-separated input file of per-stay expense lines and loads the accepted
 * lines into the CHARGE2 table of the establishment database. ControleFichierCharge2 reads each
 * line and checks its format, its stay identifier against stored RPSS records, its dates, expense
 * type, date nature and amount. Each problem is logged in a dsControle, and some are marked as
 * blocking. A blocking error on any line cancels the whole import; otherwise EnregistrerListe
 * inserts the records and two per-type summary reports are added. RecupererFichierCharge2 reads
 * the table back through TransformationEnListObjet, and CreationTable drops and rebuilds CHARGE2
 * both when the check starts and before insertion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.DOMAINE; 
using Quatevia.ENCC.Aramis.DOMAINE; 
using Quatevia.ENCC.Aramis.Service;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// 
    /// Description résumée de Fichier2_Srv.
    ///
    /// </summary>
    public class Fichier2_Srv : FicEntreeBase_Srv
    {
        #region Constantes

        
        /// <summary>
        /// Identifiant du Fichier 
        /// </summary>
        public const int ID_FIC = 2;
        #endregion

        #region Proprietes
        public int numeroligne { get; set; }

        #endregion

        #region Controle fichier d'entrée



        /// <summary>
        /// Controler le fichier en entrée
        /// </summary>
        /// <param name="nomfichier">Nom du fichier </param>
        public  dsControle ControleFichierCharge2(string nomfichier)
        {
            // The error file name is the base error name, then the file id, then ".csv", so with
            // ID_FIC = 2 it ends in "2.csv". It is checked through VerifierFichierOuvert before
            // any reading and is handed to EnregistrerDsControl in the finally block.
            string nomfichierErr = NOM_FIC_ERREUR + ID_FIC + ".csv";
            dsControle dataserr;
            VerifierFichierOuvert(_nomRepFichiers + nomfichierErr);
            dataserr = new dsControle();

            
            // Records which input file is being controlled, in the result returned to the caller.
            dataserr.FichierEnControl = new FichierImport(ID_FIC, nomfichier);

                        
            StreamReader sr = null;
            RPSSSrv rpssSrv = new RPSSSrv();
            
            // Positions of the six semicolon-separated fields in a line: stay identifier, expense
            // type, start date, end date, date nature and amount.
            const int identSejour = 0;
            const int typeDep = 1;
            const int date = 2;
            const int datefin = 3;
            const int nature = 4;
            const int montant = 5;

            
            // Only these expense type codes pass the C02 check; they also seed the per-type
            // counters below.
            ArrayList typeDepenseAccept = new ArrayList(new string[] { "1", "2", "3" });

            
            // Report labels, keyed by the same codes as typeDepenseAccept; the report loops look
            // up every counter key here, so a code added to one list needs an entry in the other.
            Dictionary<string, string> libelleTypeDepense = new Dictionary<string, string>();

            libelleTypeDepense.Add("1", "1 : Matériel médical « liste traceurs »");
            libelleTypeDepense.Add("2", "2 : Matériel médical « hors liste traceurs »");
            libelleTypeDepense.Add("3", "3 : Matériel à pression négative");

            // Accepted date-nature codes for the C10 check.
            ArrayList natureDate = new ArrayList(new string[] { "1", "2" });

            

            // Per-type day totals for report R003, seeded with zero for every accepted type so the
            // += below never meets a missing key and types with no lines still get a report row.
            Dictionary<string, long> cpteNbJour = new Dictionary<string, long>();
            foreach (string typ in typeDepenseAccept)
            {
                cpteNbJour.Add(typ, 0);
            }

            
            // Per-type amount totals for report R0031, seeded the same way.
            Dictionary<string, decimal> cpteMontant = new Dictionary<string, decimal>();
            foreach (string typ in typeDepenseAccept)
            {
                cpteMontant.Add(typ, 0);
            }


            
            // annulation becomes true as soon as one line has a blocking error, which rejects the
            // whole file; erreurbloquante is per line and is reset at the top of each iteration.
            bool annulation = false;
            bool erreurbloquante = false;
            
            // Prefix for every error code logged here, so "F2-" plus "C05" gives "F2-C05".
            string strLibErrConstant = "F" + ID_FIC + "-";
           
            int numLigne = 0;
            
            List<Fichier2> list = new List<Fichier2>();

            List<RPSS> listrpss = new List<RPSS>();
            RPSS sejour = new RPSS();
            
            try
            {
                // FileInfo.OpenText reads the file as UTF-8 text; the reader is closed in the
                // finally block whatever happens.
                sr = new FileInfo(nomfichier).OpenText();

                string line = null;

                
                // Drops and recreates CHARGE2 before any line is read, so the previous contents
                // are gone even when this file is later rejected.
                CreationTable();

                
                while ((line = sr.ReadLine()) != null)
                {
                    Fichier2 ch2 = new Fichier2();

                    // listrpss and sejour are replaced for each line, so no stay lookup carries
                    // over from the previous line.
                    listrpss = new List<RPSS>();

                    sejour = new RPSS();

                    erreurbloquante = false;

                    // Counted before the blank-line test, so reported line numbers match the
                    // physical lines of the file.
                    numLigne++;
                    
                    line = line.Trim();

                    #region Test fichier valide

                    
                    // Blank or whitespace-only lines are skipped with no error and no record.
                    if (!String.IsNullOrEmpty(line))
                    {
                        // CG001 (delimiter) and CG002 (six fields) exclude each other, and either
                        // one stops every further check on this line. Throughout, the boolean
                        // passed to AjouterErreurDsControl is true exactly on the calls that also
                        // set erreurbloquante.
                        if (!controledelimiteur(line))
                        {
                            AjouterErreurDsControl(ref dataserr, strLibErrConstant + "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, line, true, numLigne);
                            erreurbloquante = true;
                        }
                        else if (!controleNombreChamp(line, 6))
                        {
                            AjouterErreurDsControl(ref dataserr, strLibErrConstant + "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, line, true, numLigne);
                            erreurbloquante = true;
                        }

                        if (!erreurbloquante)
                        {
                            
                            // The field indices used below rely on the six-field count checked
                            // just above.
                            string[] tabLine = line.Split(';');

                            Utils.TransformationParametre(ref tabLine, ref line);


                         
                            // A missing identifier is blocking and leaves listrpss empty, which
                            // later skips all stay-dependent checks.
                            if (!controlChampNonNull(tabLine[identSejour]))
                            {
                                AjouterErreurDsControl(ref dataserr, strLibErrConstant + "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, line, true, numLigne);
                                erreurbloquante = true;
                            }
                            else if ((listrpss.Count <= 0) || (listrpss.Count > 0 && listrpss[0].NumsejourHAD != tabLine[identSejour]))
                            {
                                // Because listrpss was emptied for this line, this lookup runs for
                                // every line that has an identifier; the value as written is tried
                                // first.
                                listrpss = rpssSrv.ObtenirRpssParId(tabLine[identSejour]);
                                if (listrpss.Count == 0)
                                {
                                    // Fallback: retry with the identifier upper-cased and
                                    // left-padded with zeros, to 9 characters when the
                                    // establishment status is Hospitalisation_a_domicile and to 20
                                    // otherwise. For example, "ab12" becomes "00000AB12" in the
                                    // first case.
                                    if (Etat.EtabEnCours.Statut == Statut.Hospitalisation_a_domicile)
                                        listrpss = rpssSrv.ObtenirRpssParId(tabLine[identSejour].ToUpper().PadLeft(9, '0'));
                                    else
                                        listrpss = rpssSrv.ObtenirRpssParId(tabLine[identSejour].ToUpper().PadLeft(20, '0'));
                                    
                                    // Not found in either form: CG007, blocking.
                                    if (listrpss.Count == 0)
                                    {
                                        AjouterErreurDsControl(ref dataserr, strLibErrConstant + "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007, line, true, numLigne);
                                        erreurbloquante = true;
                                    }
                                    else
                                    {
                                        // The padded form is stored, since that is the form that
                                        // matched an RPSS record.
                                        if (Etat.EtabEnCours.Statut == Statut.Hospitalisation_a_domicile)
                                            ch2.IdentSejour = tabLine[identSejour].ToUpper().PadLeft(9, '0');
                                        else
                                            ch2.IdentSejour = tabLine[identSejour].ToUpper().PadLeft(20, '0');
                                        
                                        // The sequence number is taken from the first matching
                                        // RPSS record.
                                        ch2.NumSequentiel = listrpss[0].NumSequentielSejour;
                                    }
                                }
                                else
                                {
                                    // Matched as written, so the identifier is kept unchanged.
                                    ch2.IdentSejour = tabLine[identSejour];
                                    ch2.NumSequentiel = listrpss[0].NumSequentielSejour;
                                }
                            }


                            // At this point sejour is still the RPSS created for this line, so
                            // whether the dates are parsed depends on that new object's
                            // DateSortieSejour. When parsing is skipped, DateDebut and DateFin
                            // keep their MinValue and MaxValue defaults.
                            if (sejour.DateSortieSejour != DateTime.MaxValue)
                            {
                                // A missing start date is only a warning: C03 for the raw type
                                // codes "1" and "3", C04 otherwise. The type field has not been
                                // validated yet at this point.
                                if (!controlChampNonNull(tabLine[date]))
                                {
                                   
                                    if (tabLine[typeDep] == "1" || tabLine[typeDep] == "3")
                                        AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C03", Controle.AU_MOINS_UNE_DATE_MANQ2, line, false, numLigne);
                                    else
                                        AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C04", Controle.AU_MOINS_UNE_DATE_MANQ, line, false, numLigne);
                                }
                                else if (!controlDate(tabLine[date]))
                                {
                                    AjouterErreurDsControl(ref dataserr, strLibErrConstant + "CG003", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG003, line, true, numLigne);
                                    erreurbloquante = true;
                                }
                                else if (tabLine[date] != String.Empty)
                                {
                                    // The 8-character field is cut into 2, 2 and 4 characters and
                                    // joined with slashes, so AABBCCCC becomes "AA/BB/CCCC".
                                    // DateTime.Parse then reads that string under the current
                                    // culture.
                                    ch2.DateDebut = DateTime.Parse(tabLine[date].Substring(0, 2) + "/" + tabLine[date].Substring(2, 2) + "/" + tabLine[date].Substring(4, 4));
                                }

                                


                                // The end date is handled like the start date: missing gives a
                                // C03/C04 warning, malformed gives blocking CG003.
                                if (!controlChampNonNull(tabLine[datefin]))
                                {
                                    if (tabLine[typeDep] == "1" || tabLine[typeDep] == "3")
                                        AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C03", Controle.AU_MOINS_UNE_DATE_MANQ2, line, false, numLigne);
                                    else
                                        AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C04", Controle.AU_MOINS_UNE_DATE_MANQ, line, false, numLigne);
                                }
                                else if (!controlDate(tabLine[datefin]))
                                {
                                    AjouterErreurDsControl(ref dataserr, strLibErrConstant + "CG003", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG003, line, true, numLigne);
                                    erreurbloquante = true;
                                }

                                else if (tabLine[datefin] != String.Empty)
                                {
                                    ch2.DateFin = DateTime.Parse(tabLine[datefin].Substring(0, 2) + "/" + tabLine[datefin].Substring(2, 2) + "/" + tabLine[datefin].Substring(4, 4));
                                }
                                

                                // C13 fires only when both dates fall in a year before
                                // _dateMinAnnee's. An absent end date keeps DateTime.MaxValue and
                                // so never meets this condition.
                                if (ch2.DateDebut.Year < _dateMinAnnee.Year && ch2.DateFin.Year < _dateMinAnnee.Year)
                                {
                                    AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C13", string.Format(Controle.DATES_ANTERIEURES_ANNEE, Etat.ANNEE_EN_COURS.ToString()), line, true, numLigne);
                                    erreurbloquante = true;
                                }

                                

                            }

                        
                            // A missing or unaccepted expense type is blocking, which guarantees
                            // that any non-blocked line's type is a key of both counters.
                            if (!controlChampNonNull(tabLine[typeDep]))
                            {
                                AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C01", Controle.TYPE_DEP_MANQ, line, true, numLigne);
                                erreurbloquante = true;
                            }
                            else if (!typeDepenseAccept.Contains(tabLine[typeDep]))
                            {
                                AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C02", Controle.TYPE_DEP_NON_ACCEPTE, line, true, numLigne);
                                erreurbloquante = true;
                            }
                            else
                            {
                                ch2.Typedepense = Convert.ToInt32(tabLine[typeDep]);
                            }

                           
                            // An empty nature is only a warning (C09) and leaves NatureDate at 0,
                            // while an unknown code is blocking (C10). Here the test is for an
                            // exact empty string rather than controlChampNonNull.
                            if (tabLine[nature] == String.Empty)
                            {
                                AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C09", Controle.NATURE_MANQ, line, false, numLigne);
                            }
                            else if (!natureDate.Contains(tabLine[nature]))
                            {
                                AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C10", Controle.NATURE_INVALIDE, line, true, numLigne);
                                erreurbloquante = true;
                            }
                            else
                            {

                                ch2.NatureDate = Convert.ToInt32(tabLine[nature]);
                            }

                            
                            // Amount problems are never blocking: a missing (C17) or non-decimal
                            // (CG004) amount leaves Montant at 0.
                            if (!controlChampNonNull(tabLine[montant]))
                            {
                                AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C17", string.Format(Controle.MNT_MANQ, " en euros"), line, false, numLigne);
                            }
                            else if (!controlDecimal(tabLine[montant]))
                            {
                                AjouterErreurDsControl(ref dataserr, strLibErrConstant + "CG004", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG004, line, false, numLigne);
                            }
                            else
                            {
                                // A zero or negative amount raises warning C18 but is still
                                // stored.
                                if (Convert.ToDecimal(tabLine[montant]) == 0 || Convert.ToDecimal(tabLine[montant]) < 0)
                                {
                                    AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C18", string.Format(Controle.MNT_ZERO_NEG, " en euros"), line, false, numLigne);
                                }

                                ch2.Montant = Convert.ToDecimal(tabLine[montant]);
                            }

                            #region Test des controles dépendants de l'objet RPSS

                            // Stay-dependent checks run only when a matching RPSS was found, and
                            // sejour becomes its first record.
                            if (listrpss.Count > 0) 
                            {
                                sejour = listrpss[0];


                                // Because absent dates keep their MinValue and MaxValue defaults,
                                // C05 can fire only when both dates were parsed and the start is
                                // later than the end.
                                if (ch2.DateFin < ch2.DateDebut)
                                {
                                    AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C05", Controle.DATE_FIN_INF_DEBUT, line, true, numLigne);
                                    erreurbloquante = true;
                                }
                               
                                // Start date against the stay: after the exit date is blocking
                                // (C07), while before the entry date is only a warning (C14). A
                                // DateSortieSejour equal to DateTime.MaxValue is treated as a stay
                                // with no exit yet.
                                if (tabLine[date] != String.Empty)
                                {
                                    if (sejour.DateSortieSejour != DateTime.MaxValue && ch2.DateDebut > sejour.DateSortieSejour)
                                    {
                                        AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C07", Controle.DATE_DEB_SUP_SORTIE + " (" + sejour.DateSortieSejour.ToShortDateString() + ")", line, true, numLigne);
                                        erreurbloquante = true;
                                    }

                                    if (ch2.DateDebut != DateTime.MinValue && ch2.DateDebut < sejour.DateEntreeSejour)
                                    {
                                        AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C14", Controle.DATE_DEB_INF_ENTREE + " (" + sejour.DateEntreeSejour.ToShortDateString() + ")", line, false, numLigne);
                                    }
                                }
                                // End date against the stay: before the entry date is blocking
                                // (C06), while after the exit date is only a warning (C08).
                                if (tabLine[datefin] != String.Empty && ch2.DateFin != DateTime.MaxValue)
                                {
                                    if (ch2.DateFin < sejour.DateEntreeSejour)
                                    {
                                        AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C06", Controle.DATE_FIN_INF_ENTREE + " (" + sejour.DateEntreeSejour.ToShortDateString() + ")", line, true, numLigne);
                                        erreurbloquante = true;
                                    }
                                    if (sejour.DateSortieSejour != DateTime.MaxValue && ch2.DateFin > sejour.DateSortieSejour)
                                    {
                                        AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C08", Controle.DATE_FIN_SUP_SORTIE + " (" + sejour.DateSortieSejour.ToShortDateString() + ")", line, false, numLigne);

                                    }
                                }

                                // The year limits depend on whether the stay has ended. A start
                                // year beyond _dateMaxAnnee's is blocking only for an open stay
                                // (C15), and an end year beyond it is blocking only for a closed
                                // stay (C16).
                                if (ch2.DateDebut.Year > _dateMaxAnnee.Year && sejour.DateSortieSejour == DateTime.MaxValue)
                                {
                                    AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C15", string.Format(Controle.DATEDEB_SUPERIEURE_ANNEE, Etat.ANNEE_EN_COURS.ToString()), line, true, numLigne);
                                    erreurbloquante = true;
                                }
                                if (ch2.DateFin != DateTime.MaxValue && ch2.DateFin.Year > _dateMaxAnnee.Year && sejour.DateSortieSejour != DateTime.MaxValue)
                                {
                                    AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C16", string.Format(Controle.DATEFIN_SUPERIEURE_ANNEE_SEJ_TERMINE, Etat.ANNEE_EN_COURS.ToString()), line, true, numLigne);
                                    erreurbloquante = true;
                                }
                                // An open stay needs an end date (C11) that is no later than
                                // _dateMaxAnnee itself (C12); both errors are blocking.
                                if (sejour.DateSortieSejour == DateTime.MaxValue)
                                {
                                    if (ch2.DateFin == DateTime.MaxValue)
                                    {
                                        AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C11", string.Format(Controle.SEJ_NON_TER_DATE_FIN_ABS, "d’utilisation ou d’enlèvement"), line, true, numLigne);
                                        erreurbloquante = true;
                                    }
                                    else if (ch2.DateFin > _dateMaxAnnee)
                                    {
                                        AjouterErreurDsControl(ref dataserr, strLibErrConstant + "C12", string.Format(Controle.SEJ_NON_TER_DATE_FIN_SUP_MAXI, "d’utilisation ou d’enlèvement") + _annee, line, true, numLigne);
                                        erreurbloquante = true;
                                    }
                                }
                            }

                            #endregion

                            // Only lines free of blocking errors are counted and kept; if
                            // annulation is already set, none of them will be saved.
                            if (!erreurbloquante)
                            {
                                #region Chargement des rapports

                                // Days are counted inclusively, so an end date two days after the
                                // start gives 2 + 1 = 3. Both totals are updated only when both
                                // date fields are present.
                                if (tabLine[date] != String.Empty && tabLine[datefin] != String.Empty)
                                    cpteNbJour[tabLine[typeDep]] += (int)(ch2.DateFin - ch2.DateDebut).TotalDays + 1;

                                if (tabLine[date] != String.Empty && tabLine[datefin] != String.Empty)
                                    cpteMontant[tabLine[typeDep]] += ch2.Montant;

                                list.Add(ch2);

                                #endregion
                            }

                        }
                            
                        // Sticky: once true, annulation stays true for the rest of the file, while
                        // later lines are still checked so that every error is reported.
                        annulation = (annulation ? true : erreurbloquante);
                    }
                    #endregion
                        
                }

                #region Chargement dans la base si pas d'erreur bloquante

                // Records are written and reports built only if no line had a blocking error.
                if (!annulation)
                {
                    // EnregistrerListe recreates CHARGE2 again before inserting.
                    EnregistrerListe(list); 

                    #region Chargement du rapport R003

                    Rapport rap = new Rapport();

                    rap.NumRapport = "R003";
                    rap.Description = "Nombre de jours d'utilisation par type de dépense";

                    DataTable dtrap = new DataTable();

                    dtrap.Columns.Add("Type de dépense");
                    dtrap.Columns.Add("Nombre de jour");


                    // One row per accepted type, including types whose total is still zero.
                    foreach (string typ in cpteNbJour.Keys)
                    {
                        dtrap.Rows.Add(new object[] { libelleTypeDepense[typ], cpteNbJour[typ] });
                    }

                    rap.DonneesRapport = dtrap;

                    AjouterRapportDsControl(ref dataserr, rap);

                    #endregion Chargement du rapport R003

                    #region Chargement du rapport R0031
                    Rapport rap1 = new Rapport();

                    rap1.NumRapport = "R0031";
                    rap1.Description = "Montant total par type de dépense";

                    DataTable dtrap1 = new DataTable();

                    dtrap1.Columns.Add("Type de dépense");
                    dtrap1.Columns.Add("Montant");

                    
                    // Same layout as R003, but with the summed amounts.
                    foreach (string typ in cpteMontant.Keys)
                    {
                        dtrap1.Rows.Add(new object[] { libelleTypeDepense[typ], cpteMontant[typ] });
                    }

                    rap1.DonneesRapport = dtrap1;

                    AjouterRapportDsControl(ref dataserr, rap1);
                    #endregion
                }

                #endregion
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancellation raised during the import is absorbed here: the import is marked
                // cancelled and the method still returns dataserr.
                annulation = true;
                
            }
            catch (Exception e)
            {
                // Any other failure marks the import cancelled and is rethrown wrapped, after the
                // finally block has run.
                annulation = true;
                throw new AramisException(e, "ControleFichierCharge2");
            }
            finally
            {
                // Runs on success, cancellation and failure alike. It passes the control results,
                // the cancellation state and the number of lines read to EnregistrerDsControl with
                // the error file name, closes the reader, then calls ValiderImportFichiersEntree.
                EnregistrerDsControl(dataserr, annulation, numLigne, nomfichierErr);

                if (sr != null) sr.Close();

                ValiderImportFichiersEntree();
            }

            // Reached only when no exception escaped, that is, on success or after an
            // AnnulationImportException.
            SupprimerLibelleErreurPerso(ref dataserr);
            return dataserr;
        }
        
        /// <summary>
        /// Replaces CHARGE2 with the given records. The table is dropped and recreated, then all
        /// rows go to a single Insertion call, with one Format per record whose ChampFormat names
        /// match the @ parameters of the INSERT.
        /// </summary>
        public void EnregistrerListe(List<Fichier2> lst)
        {
            try
            {
                CreationTable();

                List<Format> lstForm = new List<Format>();
                Format frm;
                foreach (Fichier2 chmat in lst)
                {
                    frm = new Format();

                    frm.ChampFormat.Add(new ChampFormat("IdentSej", 0, 0, System.Data.DbType.String, chmat.IdentSejour));
                    frm.ChampFormat.Add(new ChampFormat("TypeDepense", 1, 0, System.Data.DbType.Int32, chmat.Typedepense));
                    frm.ChampFormat.Add(new ChampFormat("DateDebut", 2, 0, System.Data.DbType.DateTime, chmat.DateDebut));
                    frm.ChampFormat.Add(new ChampFormat("DateFin", 3, 0, System.Data.DbType.DateTime, chmat.DateFin));
                    frm.ChampFormat.Add(new ChampFormat("NatureDate", 4, 0, System.Data.DbType.Int32, chmat.NatureDate));
                    frm.ChampFormat.Add(new ChampFormat("Montant", 5, 0, System.Data.DbType.Decimal, chmat.Montant));
                    frm.ChampFormat.Add(new ChampFormat("NumSequentiel", 0, 0, System.Data.DbType.String, chmat.NumSequentiel));


                    lstForm.Add(frm);
                }

                // The values come from the ChampFormat entries bound to the @ parameters, not from
                // text concatenated into the SQL.
                const string insertCharge2 = "INSERT into CHARGE2 (IdentSej, TypeDepense, DateDebut, DateFin, NatureDate, Montant, NumSequentiel) values (@IdentSej, @TypeDepense,  @DateDebut, @DateFin, @NatureDate, @Montant, @NumSequentiel);";

                // A false result becomes an exception, which the catch below wraps like any other
                // failure.
                if (!Etat.BaseEtab.Insertion(insertCharge2, lstForm))
                {
                    throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE, insertCharge2));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "EnregistrerListeChargeMatMed");
            }

        }

        #endregion

        #region Recupérer les données

        

        /// <summary>
        /// Returns the stored records, or an empty list when CHARGE2 does not exist.
        /// </summary>
        public List<Fichier2> RecupererFichierCharge2()
        {
            try
            {
                // The SELECT column order is the order in which TransformationEnListObjet reads
                // values by index.
                if (Etat.BaseEtab.VerificationTableExist("CHARGE2"))
                    return TransformationEnListObjet(Etat.BaseEtab.Selection("select Id, IdentSej, TypeDepense, DateDebut, DateFin, NatureDate, Montant, NumSequentiel from CHARGE2"));
                else
                    return new List<Fichier2>();
            }
            catch (Exception e)
            {

                throw new AramisException(e, "RecupererFichierCharge2");
            }
        }


        #endregion

        #region Methodes privees

        /// <summary>
        /// Transformation_en_list_object
        /// </summary>
        private List<Fichier2> TransformationEnListObjet(List<List<object>> list)
        {
            List<Fichier2> lstCharge2 = new List<Fichier2>();

            try
            {
                Fichier2 chmat;
                // Each row is a list of column values in SELECT order, from 0 for Id to 7 for
                // NumSequentiel. A conversion failure on any row aborts the whole list through
                // AramisException.
                foreach (List<object> o in list)
                {
                    chmat = new Fichier2();
                    chmat.Id = Convert.ToInt32(o[0]);
                    chmat.IdentSejour = Convert.ToString(o[1]);
                    chmat.Typedepense = Convert.ToInt32(o[2]);
                    chmat.DateDebut = Convert.ToDateTime(o[3]);
                    chmat.DateFin = Convert.ToDateTime(o[4]);
                    chmat.NatureDate = Convert.ToInt32(o[5]);
                    chmat.Montant = Convert.ToDecimal(o[6]);
                    chmat.NumSequentiel = Convert.ToString(o[7]);

                    lstCharge2.Add(chmat);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformationEnListObjet");
            }
            return lstCharge2;
        }

        /// <summary>
        /// Drops CHARGE2 if it exists, throwing if the drop fails, then creates it empty with an
        /// auto-increment id and an index on IdentSej; a failed creation also throws.
        /// </summary>
        private void CreationTable()
        {
            if (Etat.BaseEtab.VerificationTableExist("CHARGE2") && !Etat.BaseEtab.DropTable(string.Format(Quatevia.ENCC.AramisBase.SERVICE.Requete.DROP_TABLE, "CHARGE2")))
            {
                throw new Exception("Problème suppression table CHARGE2");
            }
            // IdentSej is varchar(20), the same 20 characters used when padding identifiers for
            // non-Hospitalisation_a_domicile establishments.
            if (!Etat.BaseEtab.CreationNouvelleTable("CREATE TABLE CHARGE2 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20), TypeDepense INTEGER, DateDebut DateTime, DateFin DateTime, NatureDate INTEGER, Montant REAL, NumSequentiel varchar(5));CREATE INDEX IDX_CH2_IDENT_SEJ on CHARGE2 (IdentSej);"))
            {
                throw new Exception("Problème création table CHARGE2");
            }
        }

        #endregion
    }
}
