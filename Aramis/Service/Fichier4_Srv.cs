/*
 * Checks a semicolon-separated charge file line by line, stores the lines that pass into table
 * CHARGE4, builds two summary reports, and reads the stored rows back. ControleFichierCharge4
 * reads each line and checks its six fields. It looks up the stay through RPSSSrv and records each
 * error or warning in a dsControle. Lines without a blocking error are collected and added to
 * per-type and per-day-count totals. These are written through EnregistrerListe only when no line
 * in the whole file had a blocking error. CreationTable drops and rebuilds CHARGE4, and
 * RecupererFichierCharge4 reads it back by fixed column positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.Common;
using Rapport=Quatevia.ENCC.AramisBase.DOMAINE.Rapport;
using System.Data;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Builds on FicEntreeBase_Srv, which supplies the error helpers, _nomRepFichiers,
    /// _dateMinAnnee, _dateMaxAnnee and _annee used below.
    /// </summary>
    public class Fichier4_Srv : FicEntreeBase_Srv
    {

        //numero du fichier
        public const int ID_FIC = 4;//Id de la table FICHIER

        /// <summary>
        /// Contrôle du format du fichier
        /// </summary>
        /// <param name="nomfichier"></param>
        /// <returns></returns>
        public dsControle ControleFichierCharge4(String nomfichier)
        {
            // The error-file name is built from the file number, so it becomes NOM_FIC_ERREUR
            // followed by "4.csv"; it is passed on to EnregistrerDsControl in the finally block.
            String nomfichierErr = NOM_FIC_ERREUR + ID_FIC + ".csv";

            VerifierFichierOuvert(_nomRepFichiers + nomfichierErr);

            dsControle dsCtrl = new dsControle();

            // Links the control result to file number 4 and the path being checked, so that every
            // error added below belongs to this import.
            dsCtrl.FichierEnControl = new Quatevia.ENCC.AramisBase.DOMAINE.FichierImport(ID_FIC, nomfichier);

            StreamReader fichierACtrl = null;

            // Stay service used to look up the sequences (RPSS rows) that match the identifier in
            // the first field.
            RPSSSrv rpss_Srv = new RPSSSrv();

            // Zero-based field positions in a split line; there are six of them, which matches the
            // count required by controleNombreChamp(ligneFic, 6).
            const int POS_IDENT = 0;
            const int POS_TYPEDEPENSE = 1;
            const int POS_MONTANT = 2;
            const int POS_DATE = 3;
            const int POS_NATURE_DATE = 4;
            const int POS_NB_JOUR = 5;

            //liste des types de dépenses acceptables
            ArrayList typedepense = new ArrayList { "30", "31" };
            Dictionary<string, string> typedepenseFull = new Dictionary<string, string>();
            typedepenseFull.Add("30", "30 : Spécialités pharmaceutiques en sus");
            typedepenseFull.Add("31", "31 : Autres consommables médicaux");

            //liste des nature de date acceptables
            ArrayList naturedate = new ArrayList { "1", "2", "3", "9" };

            //montant total par type de dépense
            Dictionary<string, decimal> dicoTypeDepenseMontant = new Dictionary<string, decimal>();

            foreach (string typ in typedepense)
            {
                dicoTypeDepenseMontant.Add(typ, 0);
            }

            // Counts accepted lines by the raw text of the day-count field, with "Non Renseigné"
            // used when the field is empty; this feeds report R020.
            Dictionary<string, decimal> dico_Rapport20 = new Dictionary<string, decimal>();

            // BoolErr covers the current line only; BoolErrFatale stays true once any line has set
            // BoolErr.
            bool BoolErr = false;
            bool BoolErrFatale = false;

            // Prefix for the error codes, giving for example "F4-CG001" or "F4-C03".
            string ChampChrono = "F" + ID_FIC + "-";
            // Counts every line that is read, blank ones included; it is also the denominator of
            // the R020 percentages.
            int numLgn = 0;
            List<Fichier4> liste4 = new List<Fichier4>();
            List<RPSS> lstRPSS = new List<RPSS>();
            RPSS rpss = new RPSS();

            string ligneFic;
            try
            {
                Fichier4 fichier4;
                decimal montant;
                //ouvrir fichier
                fichierACtrl = new StreamReader(nomfichier);

                ligneFic = null;

                // Drops and recreates CHARGE4 before reading, so the table is left empty when the
                // file is rejected.
                CreationTable();

                while ((ligneFic = fichierACtrl.ReadLine()) != null)
                {
                    fichier4 = new Fichier4();
                    lstRPSS = new List<RPSS>();
                    BoolErr = false;

                    numLgn++;
                    // Trimming turns a whitespace-only line into an empty one, which is skipped
                    // but still counted in numLgn.
                    ligneFic = ligneFic.Trim();
                    if (!String.IsNullOrEmpty(ligneFic))
                    {
                        montant = 0;

                        //CONTRÔLE 1 - CG01- Contrôle de l’existence du séparateur ";"
                        if (!controledelimiteur(ligneFic))
                        {
                            // Errors added with true are blocking and set BoolErr; those added
                            // with false are warnings and leave the line acceptable.
                            AjouterErreurDsControl(ref dsCtrl, ChampChrono + "CG001", Controle.LIB_CG001, ligneFic, true, numLgn);
                            BoolErr = true;
                        }
                        //CONTRÔLE 2 - CG02 - Contrôle sur le nombre de champs par ligne
                        else if (!controleNombreChamp(ligneFic, 6))
                        {
                            AjouterErreurDsControl(ref dsCtrl, ChampChrono + "CG002", Controle.LIB_CG002, ligneFic, true, numLgn);
                            BoolErr = true;
                        }
                        // The split runs even after a structure error, but the fields are only
                        // read by index when BoolErr is false, so all six positions exist.
                        string[] champFichier = ligneFic.Split(';');
                        //Pour chaque ligne du fichier on remplit l'objet Fichier4
                        Utils.TransformationParametre(ref champFichier, ref ligneFic);
                        // The field checks below all run even after one of them fails, so a single
                        // line can report several errors.
                        if (!BoolErr)
                        {
                            //Contrôle identifiant (CG06)
                            if (!controlChampNonNull(champFichier[POS_IDENT]))
                            {
                                AjouterErreurDsControl(ref dsCtrl, ChampChrono + "CG006", Controle.LIB_CG006, ligneFic, true, numLgn);
                                BoolErr = true;
                            }
                            else
                            {
                                if (lstRPSS.Count <= 0 || (lstRPSS.Count > 0 && lstRPSS[0].NumsejourHAD != champFichier[POS_IDENT]))
                                {
                                    // The first lookup uses the identifier exactly as it appears
                                    // in the file.
                                    lstRPSS = rpss_Srv.ObtenirRpssParId(champFichier[POS_IDENT]);
                                    if (lstRPSS.Count == 0)
                                    {
                                        // When nothing matches, the lookup is retried with the
                                        // identifier upper-cased and zero-padded on the left to 9
                                        // characters for Mco and 20 otherwise, e.g. "ab12" becomes
                                        // "00000AB12" under Mco.
                                        if (Etat.EtabEnCours.Statut == Statut.Mco)
                                        {
                                            lstRPSS = rpss_Srv.ObtenirRpssParId(champFichier[POS_IDENT].ToUpper().PadLeft(9, '0'));
                                        }
                                        else
                                        {
                                            lstRPSS = rpss_Srv.ObtenirRpssParId(champFichier[POS_IDENT].ToUpper().PadLeft(20, '0'));
                                        }
                                        if (lstRPSS.Count == 0)
                                        {
                                            // Neither the raw nor the padded identifier matched a
                                            // stay.
                                            AjouterErreurDsControl(ref dsCtrl, ChampChrono + "CG007", Controle.LIB_CG007, ligneFic, true, numLgn);
                                            BoolErr = true;
                                        }
                                        else
                                        {
                                            if (Etat.EtabEnCours.Statut == Statut.Mco)
                                            {
                                                // The padded form is stored because that is the form
                                                // that matched; the 20-character case fits the
                                                // varchar(20) column of CHARGE4.
                                                fichier4.IdentSejour = champFichier[POS_IDENT].ToUpper().PadLeft(9, '0');
                                            }
                                            else
                                            {
                                                fichier4.IdentSejour = champFichier[POS_IDENT].ToUpper().PadLeft(20, '0');
                                            }

                                            // The sequential number always comes from the first
                                            // RPSS row returned for the stay.
                                            fichier4.NumSequentiel = lstRPSS[0].NumSequentielSejour;
                                        }
                                    }
                                    else
                                    {
                                        // The raw identifier already matched, so it is stored
                                        // unchanged.
                                        fichier4.IdentSejour = champFichier[POS_IDENT];
                                        fichier4.NumSequentiel = lstRPSS[0].NumSequentielSejour;
                                    }
                                }

                            }

                            int naturedate_int = -1;
                            int typedepense_int = -1;
                            int.TryParse(champFichier[POS_NATURE_DATE], out naturedate_int);

                            //Contrôle type de dépense (C01, C02)
                            if (!controlChampNonNull(champFichier[POS_TYPEDEPENSE]))
                            {
                                AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C01", Controle.TYPE_DEP_MANQ, ligneFic, true, numLgn);
                                BoolErr = true;
                            }
                            else
                            {
                                int.TryParse(champFichier[POS_TYPEDEPENSE], out typedepense_int);
                                // Membership is tested on the raw text, so "030" parses to 30 but
                                // is still rejected with C02.
                                if (!typedepense.Contains(champFichier[POS_TYPEDEPENSE]))
                                {
                                    AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C02", Controle.TYPE_DEP_NON_ACCEPTE, ligneFic, true, numLgn);
                                    BoolErr = true;
                                }
                                else
                                {
                                    fichier4.Typedepense = typedepense_int;
                                }
                            }

                            //Contrôle de la date (CG03)
                            if (champFichier[POS_DATE] == String.Empty)
                            {
                                AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C07", String.Format(Controle.DATE_MANQ, ""), ligneFic, false, numLgn);
                            }
                            else if (!controlDate(champFichier[POS_DATE]))
                            {
                                AjouterErreurDsControl(ref dsCtrl, ChampChrono + "CG003", Controle.LIB_CG003, ligneFic, true, numLgn);
                                BoolErr = true;
                            }
                            else
                            {
                                // The field is read as DDMMYYYY and rebuilt with slashes, e.g.
                                // "15032023" becomes "15/03/2023", and DateTime.Parse reads that
                                // text using the current culture.
                                fichier4.Date = DateTime.Parse(champFichier[POS_DATE].Substring(0, 2) + "/" + champFichier[POS_DATE].Substring(2, 2) + "/" + champFichier[POS_DATE].Substring(4, 4));
                            }

                            //Contrôle nature de date (C09, C10)
                            if (champFichier[POS_NATURE_DATE] == String.Empty)
                            {
                                // A missing nature is only a warning, and naturedate_int is then
                                // 0.
                                AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C09", Controle.NATURE_MANQ, ligneFic, false, numLgn);
                            }
                            else if (!naturedate.Contains(champFichier[POS_NATURE_DATE]))
                            {
                                // Natures outside 1, 2, 3 and 9 block the line, but naturedate_int
                                // keeps the parsed value for the checks that follow.
                                AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C10", Controle.NATURE_INVALIDE, ligneFic, true, numLgn);
                                BoolErr = true;
                            }
                            else
                            {
                                fichier4.NatureDate = naturedate_int;
                            }


                            //Contrôle montant (CG04)
                            montant = 0;
                            // The amount must be present, must pass controlDecimal, and must parse
                            // to a value above zero.
                            if (!controlChampNonNull(champFichier[POS_MONTANT]))
                            {
                                AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C18", String.Format(Controle.MNT_MANQ, " en euros"), ligneFic, true, numLgn);
                                BoolErr = true;
                            }
                            else
                            {
                                if (!controlDecimal(champFichier[POS_MONTANT]))
                                {
                                    AjouterErreurDsControl(ref dsCtrl, ChampChrono + "CG004", Controle.LIB_CG004, ligneFic, true, numLgn);
                                    BoolErr = true;
                                }
                                else if (!Decimal.TryParse(champFichier[POS_MONTANT], out montant) || montant <= 0)
                                {
                                    AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C03", String.Format(Controle.MNT_ZERO_NEG, " en euros"), ligneFic, true, numLgn);
                                    BoolErr = true;
                                }
                                // The parsed value is stored even when C03 was raised; a line with
                                // C03 is still never saved, because BoolErr is set.
                                fichier4.Montant = montant;
                            }
                            // Amounts above 5000 only give a warning, e.g. 5000.01 warns while
                            // 5000 does not.
                            if (montant > 5000)
                            {
                                AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C19", String.Format(Controle.MNT_SUP, " en euros"), ligneFic, false, numLgn);
                            }


                            // The date checks need a stay that was found and a date that parsed.
                            if (lstRPSS.Count > 0)
                            {
                                if (fichier4.Date != default(DateTime))
                                {
                                    rpss = lstRPSS[0];
                                    // Picks the first sequence whose entry date is on or before
                                    // the charge date and whose exit date is on or after it, or is
                                    // unset; when none matches, NumSequence stays empty.
                                    foreach (RPSS item in lstRPSS)
                                    {
                                        if (fichier4.Date >= item.DateEntreeSequence)
                                        {
                                            if (item.DateSortieSequence == default(DateTime) ||
                                                fichier4.Date <= item.DateSortieSequence)
                                            {
                                                rpss = item;
                                                fichier4.NumSequence = rpss.NumSequence;
                                                break;
                                            }
                                        }

                                    }
                                    //Contrôle date admin inférieure à date début de séjour
                                    if (naturedate_int == 1)
                                    {
                                        // Nature 1 gives a blocking error when the date falls
                                        // before the stay's entry, taken from the first RPSS row.
                                        if (fichier4.Date < lstRPSS[0].DateEntreeSejour)
                                        {
                                            AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C04", Controle.DATE_ADM_INF_ENTREE_SEJ, ligneFic, true, numLgn);
                                            BoolErr = true;
                                        }

                                        // _dateMinAnnee is the lower bound for the year; any
                                        // nature-1 date before it is blocking.
                                        if (fichier4.Date < _dateMinAnnee)
                                        {
                                            AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C16", String.Format(Controle.DATE_INF_MINI, "d'administration") + _annee + " pour la nature de date 1", ligneFic, true, numLgn);
                                            BoolErr = true;
                                        }
                                    }
                                    //Contrôle date supérieur à sortie
                                    if (fichier4.Date > lstRPSS[0].DateSortieSejour)
                                    {
                                        AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C05", Controle.DATE_SUP_SORTIE, ligneFic, true, numLgn);
                                        BoolErr = true;
                                    }

                                    //Contrôle date inférieur à début de séjour si nature de date de 2 à 9
                                    if (fichier4.Date < lstRPSS[0].DateEntreeSejour && naturedate_int >= 2 && naturedate_int <= 9)
                                    {
                                        AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C06", Controle.DATE_INF_ENTREE + " (" + lstRPSS[0].DateEntreeSejour.ToShortDateString() + ") pour les natures de date de 2 à 9", ligneFic, false, numLgn);
                                    }
                                    //Contrôle date inférieur à 01/01/Annee si nature date 2,3,9
                                    if (fichier4.Date < _dateMinAnnee)
                                    {
                                        // A date before the start of the year blocks the line only
                                        // for natures 2, 3 and 9; nature 1 is already handled by
                                        // C16.
                                        if (naturedate_int == 2 || naturedate_int == 3 || naturedate_int == 9)
                                        {
                                            AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C17", String.Format(Controle.DATE_INF_MINI, "") + _annee + " dans le cas où la nature de la date est 2, 3 ou 9", ligneFic, true, numLgn);
                                            BoolErr = true;
                                        }
                                    }

                                    //Contrôle date > 31/12/annee pour séjour non terminé
                                    if (lstRPSS[0].DateSortieSejour == DateTime.MaxValue && fichier4.Date > _dateMaxAnnee)
                                    {
                                        AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C15", String.Format(Controle.SEJ_NON_TER_DATE_SUP_MAXI, "") + _annee, ligneFic, true, numLgn);
                                        BoolErr = true;
                                    }
                                }
                            }

                            //Contrôle nb jours > 0
                            if (champFichier[POS_NB_JOUR] != String.Empty)
                            {
                                // Non-integer text leaves nbjour at 0, so "abc" is reported with
                                // C13 just like "0" or "-2".
                                int nbjour = 0;
                                if (controlInteger(champFichier[POS_NB_JOUR]))
                                {
                                    nbjour = Convert.ToInt32(champFichier[POS_NB_JOUR]);
                                }

                                // An empty day-count field skips this check entirely, so NbJour
                                // stays 0 for such lines.
                                if (nbjour == 0 || nbjour < 0)
                                {
                                    AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C13", Controle.NB_JOUR_INT_ZERO_NEG, ligneFic, true, numLgn);
                                    BoolErr = true;
                                }
                                else
                                {
                                    fichier4.NbJour = nbjour;
                                }
                            }
                            if (naturedate_int > 0)
                            {
                                // Natures 2 and 3 are expected to carry a day count, and the other
                                // natures are expected to leave it empty; both cases give warnings
                                // only.
                                if (naturedate_int == 2 || naturedate_int == 3)
                                {
                                    if (champFichier[POS_NB_JOUR] == String.Empty)
                                    {
                                        AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C11", string.Format(Controle.NB_JOURS_MANQ, "2 ou 3"), ligneFic, false, numLgn);
                                    }
                                }
                                else
                                {
                                    if (champFichier[POS_NB_JOUR] != String.Empty)
                                    {
                                        AjouterErreurDsControl(ref dsCtrl, ChampChrono + "C12", String.Format(Controle.NB_JOUR_PRESENT, "1 et 9"), ligneFic, false, numLgn);
                                    }
                                }
                            }

                        }

                        if (!BoolErr)
                        {
                            // Keys use the raw field text, so "7" and "07" are counted as separate
                            // rows in R020.
                            if (!dico_Rapport20.ContainsKey(champFichier[POS_NB_JOUR]))
                            {
                                if (champFichier[POS_NB_JOUR] != string.Empty)
                                    dico_Rapport20.Add(champFichier[POS_NB_JOUR], 0);
                                else
                                    if (!dico_Rapport20.ContainsKey("Non Renseigné"))
                                        dico_Rapport20.Add("Non Renseigné", 0);
                            }

                        }
                        //cumul rapport
                        if (!BoolErr)
                        {
                            // The type key is present here, because any line with a type outside
                            // the seeded list already set BoolErr through C02.
                            dicoTypeDepenseMontant[champFichier[POS_TYPEDEPENSE]] += montant;
                            if (champFichier[POS_NB_JOUR] == String.Empty)
                            {
                                dico_Rapport20["Non Renseigné"]++;
                            }
                            else
                            {
                                dico_Rapport20[champFichier[POS_NB_JOUR]]++;
                            }
                            liste4.Add(fichier4);
                        }
                        // Once one line has a blocking error, the flag stays true for the rest of
                        // the file.
                        BoolErrFatale = BoolErrFatale ? true : BoolErr;

                    }
                }

                // A single blocking error anywhere in the file means no line is saved and no
                // report is built, although every line is still checked and its errors recorded.
                if (!BoolErrFatale)
                {
                    // EnregistrerListe recreates CHARGE4 again before inserting, so the table
                    // holds only this file's accepted lines.
                    EnregistrerListe(liste4);

                    //Enregistrement des vues de synthèse
                    Rapport rapport5 = new Rapport();
                    rapport5.NumRapport = "R005";
                    rapport5.Description = "Montant total par type de dépense";

                    DataTable dt = new DataTable();
                    dt.Columns.Add("Type de dépense");
                    dt.Columns.Add("Montant");
                    foreach (string champ in dicoTypeDepenseMontant.Keys)
                    {
                        // Totals are rounded to 2 decimals, and each row takes its label from
                        // typedepenseFull.
                        dt.Rows.Add(new Object[] { typedepenseFull[champ], Math.Round(dicoTypeDepenseMontant[champ], 2) });
                    }
                    rapport5.DonneesRapport = dt;
                    AjouterRapportDsControl(ref dsCtrl, rapport5);

                    Rapport rapport20 = new Rapport();
                    rapport20.NumRapport = "R020";
                    rapport20.Description = "% de lignes selon le nombre de jours couverts";

                    DataTable dt20 = new DataTable();
                    dt20.Columns.Add("Nombre de jours couverts");
                    dt20.Columns.Add("% de lignes");
                    foreach (string champ in dico_Rapport20.Keys)
                    {
                        // Share of numLgn, e.g. 3 matching lines out of 4 read gives 75.00; blank
                        // lines count in numLgn, so the percentages can total less than 100.
                        dt20.Rows.Add(new Object[] { champ, Math.Round(dico_Rapport20[champ] / (decimal)numLgn * 100, 2) });
                    }
                    rapport20.DonneesRapport = dt20;
                    AjouterRapportDsControl(ref dsCtrl, rapport20);
                }

            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancelled import is not rethrown: it is marked fatal, the finally block runs,
                // and the method still returns dsCtrl.
                BoolErrFatale = true;
            }
            catch (Exception ex)
            {
                BoolErrFatale = true;
                // Any other failure is wrapped and rethrown after the finally block has saved the
                // control results and closed the reader.
                throw new AramisException(ex, "ControleFichierCharge4");
            }
            finally
            {
                // The control results are saved on every path, whether the file was accepted,
                // cancelled or failed, together with the fatal flag and the number of lines read.
                EnregistrerDsControl(dsCtrl, BoolErrFatale, numLgn, nomfichierErr);
                //fermeture fichier
                if (fichierACtrl != null)
                    fichierACtrl.Close();

                ValiderImportFichiersEntree();
            }

            SupprimerLibelleErreurPerso(ref dsCtrl);

            return dsCtrl;

        }

        /// <summary>
        /// Rebuilds CHARGE4 and then sends every item as one set of named values in a single
        /// Insertion call; an empty list still leaves an empty, recreated table.
        /// </summary>
        public void EnregistrerListe(List<Fichier4> lst)
        {
            try
            {
                CreationTable();
                List<Quatevia.ENCC.AramisBase.DOMAINE.Format> champsATraiter=new List<Quatevia.ENCC.AramisBase.DOMAINE.Format>();
                Quatevia.ENCC.AramisBase.DOMAINE.Format unFormat;
                foreach (Fichier4 item in lst)
                {
                    unFormat = new Format();
                    unFormat.ChampFormat.Add(new ChampFormat("IdentSej", 0, 0, System.Data.DbType.String, item.IdentSejour));
                    unFormat.ChampFormat.Add(new ChampFormat("TypeDepense", 1, 0, System.Data.DbType.Int32, item.Typedepense));
                    unFormat.ChampFormat.Add(new ChampFormat("Montant", 2, 0, System.Data.DbType.Decimal, item.Montant));
                    unFormat.ChampFormat.Add(new ChampFormat("Date", 3, 0, System.Data.DbType.DateTime, item.Date));
                    unFormat.ChampFormat.Add(new ChampFormat("NatureDate", 4, 0, System.Data.DbType.Int32, item.NatureDate));
                    unFormat.ChampFormat.Add(new ChampFormat("NBJour", 5, 0, System.Data.DbType.Int32, item.NbJour));
                    unFormat.ChampFormat.Add(new ChampFormat("NumSequentiel", 0, 0, System.Data.DbType.String, item.NumSequentiel));
                    unFormat.ChampFormat.Add(new ChampFormat("NumSequence", 0, 0, System.Data.DbType.String, item.NumSequence));
                    champsATraiter.Add(unFormat);
                }
                if (!Etat.BaseEtab.Insertion("INSERT into CHARGE4 (IdentSej, TypeDepense, Date, NatureDate, Montant, NBJour, NumSequentiel, NumSequence) values (@IdentSej, @TypeDepense,  @Date, @NatureDate, @Montant, @NBJour, @NumSequentiel, @NumSequence)", champsATraiter))
                {
                    throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE, "INSERT into CHARGE4 (IdentSej, TypeDepense, Date, NatureDate, Montant, NBJour, NumSequentiel, NumSequence) values (@IdentSej, @TypeDepense,  @Date, @NatureDate, @Montant, @NBJour, @NumSequentiel, @NumSequence)"));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerListeChargeMatMed");
            }
        }

        /// <summary>
        /// Returns an empty list when CHARGE4 does not exist, instead of failing.
        /// </summary>
        public List<Fichier4> RecupererFichierCharge4()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist("CHARGE4"))
                {
                    // The column order in this select is what TransformationEnListObjet relies on:
                    // Id, IdentSej, TypeDepense, Date, NatureDate, Montant, NBJour, NumSequentiel,
                    // NumSequence.
                    return TransformationEnListObjet(Etat.BaseEtab.Selection("select Id, IdentSej, TypeDepense, Date, NatureDate, Montant, NBJour, NumSequentiel, NumSequence from CHARGE4"));
                }
                else
                {
                    return new List<Fichier4>();
                }

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererFichierCharge4");
            
            }
        }

        /// <summary>
        /// Maps each row by position, from index 0 for Id to index 8 for NumSequence; changing the
        /// select column order would assign values to the wrong fields.
        /// </summary>
        private List<Fichier4> TransformationEnListObjet(List<List<Object>> list)
        {
            List<Fichier4> retour = new List<Fichier4>();
            try
            {
                Fichier4 lgn;
                foreach(List<Object> ligne in list)
                {
                    lgn = new Fichier4();
                    lgn.Id = Convert.ToInt32(ligne[0]);
                    lgn.IdentSejour = Convert.ToString(ligne[1]);
                    lgn.Typedepense = Convert.ToInt32(ligne[2]);
                    lgn.Date = Convert.ToDateTime(ligne[3]);
                    lgn.NatureDate = Convert.ToInt32(ligne[4]);
                    lgn.Montant = Convert.ToDecimal(ligne[5]);
                    lgn.NbJour = Convert.ToInt32(ligne[6]);
                    lgn.NumSequentiel = Convert.ToString(ligne[7]);
                    lgn.NumSequence = Convert.ToString(ligne[8]);
                    retour.Add(lgn);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformationEnListObjet");
            }
            return retour;
        }

        /// <summary>
        /// Drops CHARGE4 if it exists and then recreates it with an autoincrement id and an index
        /// on IdentSej; either step throws on failure, so no caller goes on without the table.
        /// </summary>
        private void CreationTable()
        {
            if (Etat.BaseEtab.VerificationTableExist("CHARGE4"))
            {
                if (!Etat.BaseEtab.DropTable(String.Format(Requete.DROP_TABLE, "CHARGE4")))
                {
                    throw new Exception ("Problème suppression table CHARGE4");
                }
            }

            // The varchar sizes limit the stored identifier to 20 characters, NumSequentiel to 5
            // and NumSequence to 4.
            if (!Etat.BaseEtab.CreationNouvelleTable("CREATE TABLE CHARGE4 " +
                                                                "(id INTEGER PRIMARY KEY AUTOINCREMENT, " +
                                                                "IdentSej  varchar(20), " +
                                                                "TypeDepense INTEGER, " +
                                                                "Date DateTime, " +
                                                                "NatureDate INTEGER, " +
                                                                "Montant REAL, " +
                                                                "NBJour INTEGER, " +
                                                                "NumSequentiel varchar(5), " +
                                                                "NumSequence varchar(4));" +
                                                     "CREATE INDEX IDX_CH4_IDENT_SEJ on CHARGE4 (IdentSej);"))
            {
                throw new Exception("Problème création table CHARGE4");
            }
        }


    }
}
