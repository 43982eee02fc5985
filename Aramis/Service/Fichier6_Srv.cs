/*
 * Reads the follow-up file line by line, checks each line against the stay records obtained from
 * the RPSS service and against the declared SA codes, and saves the accepted rows in the SUIVI6
 * table. ControleFichierSuivi6 drives the run: CreationTable first empties SUIVI6, each line is
 * checked and either rejected or added to an in-memory list, and EnregistrerListe inserts that
 * list only if no line was rejected. The same pass totals amounts and passage counts per SA code
 * and turns them into two reports. RecupererFichierSuivi6 reads SUIVI6 back through
 * TransformationEnListObjet, which relies on the column order of its SELECT.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.Aramis.DOMAINE;

using System.IO;
using System.Data;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Import and control service for input file number 6, built on the shared input-file base
    /// class.
    /// </summary>
    public class Fichier6_Srv : FicEntreeBase_Srv
    {
        /// <summary>
        /// Goes into the error file name, into the FichierImport being checked, and into the "F6-"
        /// prefix of every error code.
        /// </summary>
        public const int ID_FIC = 6;

        #region Contrôle du fichier

        /// <summary>
        /// Returns the control dataset holding line errors and warnings and, when the whole file
        /// passes, reports R015 and R016; throws at once when scenario1 is true.
        /// </summary>
        public dsControle ControleFichierSuivi6(string nomfichier, bool scenario1)
        {
            if (scenario1)
                throw new ApplicationException("La scénario 1 n'est pas applicable à ce fichier");

            // The error file name is the base constant followed by 6 and ".csv", in the same
            // folder as the input files.
            string nomFicErreur = NOM_FIC_ERREUR + ID_FIC + ".csv";
            VerifierFichierOuvert(_nomRepFichiers + nomFicErreur);

            dsControle dsControl = new dsControle();
            dsControl.FichierEnControl = new Quatevia.ENCC.AramisBase.DOMAINE.FichierImport(ID_FIC, nomfichier);

            StreamReader lecteur = null;
            RPSSSrv rpssServ = new RPSSSrv();

            // Zero-based positions of the five semicolon-free fields after the split;
            // controleNombreChamp checks for exactly this count of 5.
            int numIdentSejour = 0;
            int numDateDePassage = 1;
            int numCodeSA = 2;
            int numMontantHI = 3;
            int numNbPasses = 4;
            
            // Running totals per raw SA code text; passage counts are kept as decimal so both
            // dictionaries share one shape.
            Dictionary<string, decimal> dicMontantTotParSA = new Dictionary<string, decimal>();
            Dictionary<string, decimal> dicNbPassagesParSA = new Dictionary<string, decimal>();

            bool erreurFichier = false;
            bool erreurLigne = false;
            // With ID_FIC = 6 this gives "F6-", so a code such as CG001 is reported as "F6-CG001".
            string prefixeErreurCode = "F" + ID_FIC + "-";
            int nbLig = 0;
            List<Fichier6> lstF6 = new List<Fichier6>(); // liste pour l'insertion 

            // Distinct valid SA codes seen in the file, compared after the loop with the declared
            // codes to find any that are absent.
            ArrayList listeCodeSA = new ArrayList();

            List<RPSS> lstRPSS = new List<RPSS>();
            RPSS rpssUnique = new RPSS();
            try
            {
                lecteur = new StreamReader(nomfichier);
                string ligne = null;
                // Drops and recreates SUIVI6 before reading, so a file with any rejected line
                // leaves the table empty, because the insert only runs when erreurFichier stays
                // false.
                CreationTable();

                while ((ligne = lecteur.ReadLine()) != null)
                {
                    Fichier6 f6 = new Fichier6();
                    // Per-line state is reset here, so the stay lookup and the chosen sequence
                    // never carry over from the previous line.
                    lstRPSS = new List<RPSS>();
                    rpssUnique = new RPSS();
                    erreurLigne = false;
                    nbLig++;

                    // Blank lines still advance nbLig, so reported line numbers match the physical
                    // lines of the file.
                    ligne = ligne.Trim();
                    if (!string.IsNullOrEmpty(ligne))
                    {
                        // Date stays at MinValue unless a valid passage date is parsed below.
                        f6.Date = DateTime.MinValue;
                        // ---------------------------
                        // Contrôle de format
                        // ---------------------------
                        if (!controledelimiteur(ligne))
                        {
                            AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_CG001, Controle.LIB_CG001, ligne, true, nbLig);
                            erreurLigne = true;
                        }
                        else if (!controleNombreChamp(ligne, 5))
                        {
                            AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_CG002, Controle.LIB_CG002, ligne, true, nbLig);
                            erreurLigne = true;
                        }

                        // split de la ligne
                        string[] ligneSplit = ligne.Split(P_SEP);
                        Quatevia.ENCC.AramisBase.SERVICE.Utils.TransformationParametre(ref ligneSplit, ref ligne);

                        decimal montant = 0;
                        int nbre = 0;


                        // In this method, every error added with the flag set to true is paired
                        // with erreurLigne = true, which keeps the line out of lstF6 and fails the
                        // whole file.
                        if (!(erreurLigne))
                        {
                            // Champ F1
                            if (!controlChampNonNull(ligneSplit[numIdentSejour]))
                            {
                                AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_CG006, Controle.LIB_CG006, ligne, true, nbLig);
                                erreurLigne = true;
                            }
                            // Vérif de l'existance de l'identifiant séjour dans le fichier 5, si pas d'erreur au CG006
                            else if (lstRPSS.Count <= 0 || (lstRPSS.Count > 0 && lstRPSS[0].NumsejourHAD != ligneSplit[numIdentSejour]))
                            {
                                lstRPSS = rpssServ.ObtenirRpssParId(ligneSplit[numIdentSejour]);

                                if (lstRPSS.Count == 0)
                                {
                                    if (Etat.EtabEnCours.Statut == Statut.HAD)
                                    {
                                        // The HAD status pads to 9 characters, for example "12345"
                                        // becomes "000012345"; other statuses pad to 20
                                        // characters, the width of the IdentSej column.
                                        lstRPSS = rpssServ.ObtenirRpssParId(ligneSplit[numIdentSejour].ToUpper().PadLeft(9, '0'));
                                    }
                                    else
                                    {
                                        lstRPSS = rpssServ.ObtenirRpssParId(ligneSplit[numIdentSejour].ToUpper().PadLeft(20, '0'));
                                    }

                                    if (lstRPSS.Count == 0)
                                    {
                                        AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_CG007, Controle.LIB_CG007, ligne, true, nbLig);
                                        erreurLigne = true;
                                    }
                                    else
                                    {
                                        if (Etat.EtabEnCours.Statut == Statut.HAD)
                                        {
                                            // The padded form that matched is the one stored, so
                                            // SUIVI6 holds the identifier in the same form as the
                                            // stay records.
                                            f6.IdentSejour = ligneSplit[numIdentSejour].ToUpper().PadLeft(9, '0');
                                        }
                                        else
                                        {
                                            f6.IdentSejour = ligneSplit[numIdentSejour].ToUpper().PadLeft(20, '0');
                                        }

                                        f6.NumSequentiel = lstRPSS[0].NumSequentielSejour;
                                    }
                                }
                                else
                                {
                                    f6.IdentSejour = ligneSplit[numIdentSejour];
                                    f6.NumSequentiel = lstRPSS[0].NumSequentielSejour;
                                }
                            }

                            // Contrôles sur la date de passage : on vérifie qu'elle existe dans le fichier d'identité
                            if (lstRPSS.Count > 0)
                            {
                                // An empty date is only a warning, so the line can still be
                                // accepted with Date left at MinValue.
                                if (ligneSplit[numDateDePassage] == string.Empty)
                                {
                                    AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C01, string.Format(Controle.DATE_MANQ, " de passage"), ligne, false, nbLig);
                                }
                                else if (!controlDate(ligneSplit[numDateDePassage]))
                                {
                                    AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_CG003, Controle.LIB_CG003, ligne, true, nbLig);
                                    erreurLigne = true;
                                }
                                else
                                {
                                    // The field is read as DDMMYYYY and rebuilt as DD/MM/YYYY
                                    // before DateTime.Parse, so the result follows the current
                                    // culture's day/month order.
                                    f6.Date = DateTime.Parse(ligneSplit[numDateDePassage].Substring(0, 2) + "/" + ligneSplit[numDateDePassage].Substring(2, 2) + "/" + ligneSplit[numDateDePassage].Substring(4, 4));
                                    // Picks the first sequence whose entry date is on or before
                                    // the passage date and whose exit date is either unset
                                    // (MinValue) or not before it; if none matches, the first
                                    // record is used and NumSequence stays empty.
                                    rpssUnique = lstRPSS[0];
                                    foreach (RPSS r in lstRPSS)
                                    {
                                        if (f6.Date >= r.DateEntreeSequence)
                                        {
                                            if (r.DateSortieSequence == DateTime.MinValue || f6.Date <= r.DateSortieSequence)
                                            {
                                                rpssUnique = r;
                                                f6.NumSequence = rpssUnique.NumSequence;
                                                break;
                                            }
                                        }
                                    }
                                    // Contrôle: La date de passage n'est pas comprise dans la date de séjour 
                                    if (f6.Date < rpssUnique.DateEntreeSejour)
                                    {
                                        AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C02, string.Format(Controle.DATE_PAS_DANS_SEJ, " de passage") + " (du " + rpssUnique.DateEntreeSejour.ToShortDateString() + " au " + rpssUnique.DateSortieSejour.ToShortDateString() + ")", ligne, false, nbLig);
                                    }
                                    // Contrôle: vérif de la date de passage
                                    if (f6.Date < _dateMinAnnee)
                                    {
                                        if (rpssUnique.DateSortieSejour < System.DateTime.MaxValue)
                                        {
                                            AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C10, string.Format(Controle.SEJ_TER_DATE_INF_MIN, "de passage") + _annee, ligne, false, nbLig);
                                        }
                                    }
                                    else if (f6.Date > _dateMaxAnnee)
                                    {
                                        if (rpssUnique.DateSortieSejour == System.DateTime.MaxValue)
                                        {
                                            AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C08, string.Format(Controle.SEJ_NON_TER_DATE_SUP_MAXI, "de passage") + _annee, ligne, true, nbLig);
                                            erreurLigne = true;
                                        }
                                        else
                                        {
                                            AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C09, string.Format(Controle.SEJ_TER_DATE_SUP_MAX, "de passage") + _annee, ligne, false, nbLig);
                                        }
                                    }

                                    // Warning for a passage after the exit of a closed stay; the
                                    // 60-day rule below rejects it only when the gap is larger.
                                    if (f6.Date > rpssUnique.DateSortieSejour && rpssUnique.DateSortieSejour != System.DateTime.MaxValue)
                                    {
                                        AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C15, Controle.DATE_SUP_SORTIE + " (" + rpssUnique.DateSortieSejour.ToShortDateString() + ")", ligne, false, nbLig);
                                    }

                                    // Rejects a passage more than 60 days after the exit date; one
                                    // exactly 60 days after it still passes.
                                    if (rpssUnique.DateSortieSejour != DateTime.MaxValue)
                                    {
                                        if (f6.Date > rpssUnique.DateSortieSejour.AddDays(60))
                                        {
                                            AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C16, Controle.DATE_SUP60 + " (date début de séjour " + rpssUnique.DateEntreeSejour.ToShortDateString() + " date de fin de séjour " + rpssUnique.DateSortieSejour.ToShortDateString() + ")", ligne, true, nbLig);
                                            erreurLigne = true;
                                        }
                                    }

                                    // Rejects a passage more than 30 days before the entry date,
                                    // unless the entry date is unset (MinValue).
                                    if (rpssUnique.DateEntreeSejour != DateTime.MinValue)
                                    {
                                        if (f6.Date < rpssUnique.DateEntreeSejour.AddDays(-30))
                                        {
                                            AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C17, Controle.DATE_ANT30 + " (date début de séjour " + rpssUnique.DateEntreeSejour.ToShortDateString() + " date de fin de séjour " + rpssUnique.DateSortieSejour.ToShortDateString() + ")", ligne, true, nbLig);
                                            erreurLigne = true;
                                        }
                                    }
                                }
                            }

                            string codeSA = ligneSplit[numCodeSA];
                            // Contrôles sur le code SA intervenant

                            if (!controlFormatSa(codeSA))
                            {
                                AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_CG005, Controle.LIB_CG005, ligne, true, nbLig);
                                erreurLigne = true;
                            }
                            else
                            {
                                if (!listeCodeSA.Contains(codeSA))
                                {
                                    listeCodeSA.Add(codeSA);
                                }

                                f6.CodeSA = codeSA;

                            }

                            // The amount and passage checks run only for lines with no error so
                            // far; otherwise montant and nbre stay 0 and only zeros are added to
                            // the totals below.
                            if (!erreurLigne)
                            {
                                // A valid code that is not among the declared codes rejects the
                                // line, but the amount and count are still parsed and added to the
                                // totals.
                                if (!_codesSAArcanhLiberal.Contains(codeSA))
                                {
                                    AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C04, Controle.SA_INTERV_NON_DECLARE, ligne, true, nbLig);
                                    erreurLigne = true;
                                }

                                // Montant des indemnités
                                montant = 0;
                                // decimal.TryParse uses the current culture, so the decimal
                                // separator the file needs depends on the machine settings.
                                bool succeed = decimal.TryParse(ligneSplit[numMontantHI], out montant);

                                // A non-empty value that fails to parse or is negative is rejected
                                // with C06, and the CG004 and C07 checks are skipped so the line
                                // gets only one amount error.
                                if (ligneSplit[numMontantHI] != string.Empty)
                                {
                                    if (!succeed || montant < 0)
                                    {
                                        AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C06, string.Format(Controle.MNT_ENTIER_NEGATIF, " hors indemnités de déplacement"), ligne, true, nbLig);
                                        erreurLigne = true;
                                        goto EtiquetteNbPassages;
                                    }
                                }

                                if (!controlDecimal(ligneSplit[numMontantHI]))
                                {
                                    AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_CG004, Controle.LIB_CG004, ligne, true, nbLig);
                                    erreurLigne = true;
                                }
                                else if (ligneSplit[numMontantHI] == string.Empty || montant == 0)
                                {
                                    AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C07, string.Format(Controle.MNT_MANQ_ZERO, "  hors indemnités de déplacement"), ligne, false, nbLig);
                                }

                            // The amount is stored only when it parsed, so a failed parse leaves
                            // the default 0 rather than a partial value.
                            EtiquetteNbPassages:

                                if (succeed)
                                {
                                    f6.MontantHorsIndemn = montant;
                                }

                                // Example: "6000" parses, is stored, and gives warning C13 without
                                // rejecting the line.
                                if (montant > 5000)
                                {
                                    AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C13, string.Format(Controle.MNT_SUP, " hors indemnités de déplacement"), ligne, false, nbLig);
                                }

                                // Nombre de passages
                                nbre = 0;

                                // An empty count is allowed and leaves NbrePassages at 0; a
                                // non-empty value must parse to an integer of at least 1, so "0"
                                // or "-2" rejects the line with C11.
                                bool succeedNbr = int.TryParse(ligneSplit[numNbPasses], out nbre);

                                if (ligneSplit[numNbPasses] != string.Empty)
                                {
                                    if (!succeedNbr || nbre < 0 || nbre == 0)
                                    {
                                        AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C11, Controle.NB_PASS_FORMAT, ligne, true, nbLig);
                                        erreurLigne = true;
                                        // Jumps past the assignment, so a rejected count is not
                                        // stored and nbre keeps whatever TryParse left in it.
                                        goto EtiquetteAjouteLigne;
                                    }
                                }
                                f6.NbrePassages = nbre;
                            }

                        // Totals are built for every line that passed the format checks, rejected
                        // or not, and are keyed on the raw SA text, so an invalid code can also
                        // appear as a key.
                        EtiquetteAjouteLigne:

                            //comparaison de montant et nb passages avec les totaux
                            if (dicNbPassagesParSA.ContainsKey(ligneSplit[numCodeSA]))
                            {
                                dicNbPassagesParSA[ligneSplit[numCodeSA]] += nbre;
                            }
                            else
                            {
                                dicNbPassagesParSA.Add(ligneSplit[numCodeSA], nbre);
                            }

                            if (dicMontantTotParSA.ContainsKey(ligneSplit[numCodeSA]))
                            {
                                dicMontantTotParSA[ligneSplit[numCodeSA]] += montant;
                            }
                            else
                            {
                                dicMontantTotParSA.Add(ligneSplit[numCodeSA], montant);
                            }

                            // Only lines with no blocking error are queued for insertion.
                            if (!erreurLigne)
                            {
                                lstF6.Add(f6);
                            }
                        }
                        // One rejected line is enough to fail the file, which stops the insert and
                        // both reports.
                        erreurFichier = erreurFichier || erreurLigne;
                    }
                }

                // Each declared SA code missing from the file gets a warning with its own negative
                // pseudo line number, -1, -2 and so on, so it cannot be confused with a real line.
                int ligneErreur = 0;
                foreach (string codeSa in _codesSAArcanhLiberal)
                {
                    bool isCodeSAExist = false;
                    if (listeCodeSA.Contains(codeSa))
                    {
                        isCodeSAExist = true;
                    }
                    if (!isCodeSAExist)
                    {
                        ligneErreur--;
                        AjouterErreurDsControl(ref dsControl, prefixeErreurCode + Controle.CODE_C05, Controle.SA_INTERV_NON_PRESENT, codeSa, false, ligneErreur);
                    }
                }

                // The insert and the reports happen only when no line was rejected.
                if (!erreurFichier)
                {
                    // Enregistrement en table occasionnel
                    EnregistrerListe(lstF6);
                    // Calcul des totaux
                    Rapport rapport = new Rapport();
                    // Report R015: one row per SA code with the summed amount excluding travel
                    // allowances.
                    rapport.NumRapport = "R015";
                    rapport.Description = "Montant hors indemnités de déplacement par SA intervenants";
                    DataTable dt = new DataTable();
                    dt.Columns.Add("SA intervenant");
                    dt.Columns.Add("Montant hors indemnités de déplacement");

                    foreach (string key in dicMontantTotParSA.Keys)
                    {
                        dt.Rows.Add(key, dicMontantTotParSA[key]);
                    }
                    rapport.DonneesRapport = dt;
                    AjouterRapportDsControl(ref dsControl, rapport);

                    rapport = new Rapport();
                    // Report R016: one row per SA code with the summed passage count.
                    rapport.NumRapport = "R016";
                    rapport.Description = "Nombre total de passages par SA intervenants";
                    dt = new DataTable();
                    dt.Columns.Add("SA intervenant");
                    dt.Columns.Add("Passages");
                    foreach (string key in dicNbPassagesParSA.Keys)
                    {
                        dt.Rows.Add(key, dicNbPassagesParSA[key]);
                    }
                    rapport.DonneesRapport = dt;
                    AjouterRapportDsControl(ref dsControl, rapport);
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                erreurFichier = true;

            }
            catch (Exception ex)
            {
                // Any other failure is wrapped and rethrown after the finally block has run, so
                // SupprimerLibelleErreurPerso is skipped in that case.
                erreurFichier = true;
                throw new AramisException(ex, "ControleFichierSuivi6");
            }
            finally
            {
                // Runs on every exit path, saving the control results with the final error flag
                // and line count before closing the reader.
                EnregistrerDsControl(dsControl, erreurFichier, nbLig, nomFicErreur);

                if (lecteur != null)
                {
                    lecteur.Close();
                }

                // Called even after a failure or a cancellation.
                ValiderImportFichiersEntree();
            }

            //Suppression des libellés d'erreurs perso passé en paramètre
            SupprimerLibelleErreurPerso(ref dsControl);

            return dsControl;
        }

        /// <summary>
        /// Permet d'enregistrer un liste dans la table suivi6
        /// </summary>
        /// <param name="lst"></param>
        public void EnregistrerListe(List<Fichier6> lst)
        {
            try
            {
                // Drops and recreates SUIVI6 again, so any rows already in the table are lost and
                // only lst is left afterwards.
                CreationTable();
                List<Format> listF = new List<Format>();
                foreach (Fichier6 item in lst)
                {
                    Format f = new Format();

                    // Each field name matches an @ placeholder of the INSERT below, and the values
                    // are bound per row from the Fichier6 item.
                    f.ChampFormat.Add(new ChampFormat("IdentSej", 0, 0, DbType.String, item.IdentSejour));
                    f.ChampFormat.Add(new ChampFormat("Date", 2, 0, DbType.DateTime, item.Date));
                    f.ChampFormat.Add(new ChampFormat("Intervenant", 3, 0, DbType.String, item.CodeSA));
                    f.ChampFormat.Add(new ChampFormat("MntHorsIndemnite", 4, 0, DbType.Decimal, item.MontantHorsIndemn));
                    f.ChampFormat.Add(new ChampFormat("NBPassage", 4, 0, DbType.Int32, item.NbrePassages));
                    f.ChampFormat.Add(new ChampFormat("NumSequentiel", 0, 0, DbType.String, item.NumSequentiel));
                    f.ChampFormat.Add(new ChampFormat("NumSequence", 0, 0, DbType.String, item.NumSequence));

                    listF.Add(f);

                }

                // Inserts the whole list in one call, and a false result is turned into an
                // exception that carries the SQL text.
                if (!Etat.BaseEtab.Insertion("INSERT into SUIVI6 (IdentSej,  Date, Intervenant, MntHorsIndemnite, NBPassage, NumSequentiel, NumSequence) values (@IdentSej, @Date, @Intervenant, @MntHorsIndemnite, @NBPassage, @NumSequentiel, @NumSequence)", listF))
                {
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, "INSERT into SUIVI6 (IdentSej,  Date, Intervenant, MntHorsIndemnite, NBPassage, NumSequentiel, NumSequence) values (@IdentSej, @Date, @Intervenant, @MntHorsIndemnite, @NBPassage, @NumSequentiel, @NumSequence)"));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerListeChargeMatMed");
            }
        }
        /// <summary>
        /// Récupère la liste enregistrée dans la table suivi6
        /// </summary>
        public List<Fichier6> RecupererFichierSuivi6()
        {
            try
            {
                // A missing table gives an empty list rather than an error, for example before any
                // successful import.
                if (Etat.BaseEtab.VerificationTableExist("SUIVI6"))
                {
                    // The column order of this SELECT must match the indices 0 to 7 read in
                    // TransformationEnListObjet.
                    return TransformationEnListObjet(Etat.BaseEtab.Selection("SELECT id, IdentSej,  Date, Intervenant, MntHorsIndemnite, NBPassage, NumSequentiel, NumSequence from SUIVI6;"));
                }
                else
                {
                    return new List<Fichier6>();
                }
                      
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererFichierSuivi6");
            }
        }
        /// <summary>
        /// Transforme une liste de list<object> en Fichier6
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<Fichier6> TransformationEnListObjet(List<List<object>> list)
        {
            // Each inner list is one row in SELECT order: id, IdentSej, Date, Intervenant,
            // MntHorsIndemnite, NBPassage, NumSequentiel, NumSequence.
            List<Fichier6> lst = new List<Fichier6>();
            try
            {
                foreach (List<object> item in list)
                {
                    Fichier6 f = new Fichier6();
                    // A conversion failure on any row aborts the whole read through the wrapped
                    // exception, and no partial list is returned.
                    f.Id = Convert.ToInt32(item[0]);
                    f.IdentSejour = Convert.ToString(item[1]);
                    f.Date = Convert.ToDateTime(item[2]);
                    f.CodeSA = Convert.ToString(item[3]);
                    f.MontantHorsIndemn = Convert.ToDecimal(item[4]);
                    f.NbrePassages = Convert.ToInt32(item[5]);
                    f.NumSequentiel = Convert.ToString(item[6]);
                    f.NumSequence = Convert.ToString(item[7]);

                    lst.Add(f);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformationEnListObjet");
            }
            return lst;
        }

        /// <summary>
        /// Création de la table des suivi6 en fonction de l'établissement
        /// </summary>
        private void CreationTable()
        {
            // Suppression de la talbe si elle existe
            if (Etat.BaseEtab.VerificationTableExist("SUIVI6"))
            {
                // Any existing SUIVI6 is dropped first, and a failed drop stops the import before
                // a new table is created.
                if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, "SUIVI6")))
                {
                    throw new Exception("Problème suppression table SUIVI6");
                }
            }

            // Création de la nouvelle table
            if (!Etat.BaseEtab.CreationNouvelleTable("CREATE TABLE SUIVI6 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20),  Date DateTime, Intervenant VARCHAR(20), MntHorsIndemnite REAL, NBPassage INTEGER, NumSequentiel varchar(5), NumSequence varchar(4)); CREATE INDEX IDX_SUIVI6_IDENT_SEJ on SUIVI6 (IdentSej);"))
            {
                throw new Exception("Problème création table SUIVI6");
            }
        }
        #endregion


    }
}
