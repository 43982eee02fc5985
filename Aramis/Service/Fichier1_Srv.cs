/*
 * Validates a six-field, semicolon-separated charge file line by line, matching each line to a
 * stay returned by RPSSSrv and recording errors and warnings in a dsControle. Lines without a
 * blocking error are collected as Fichier1 objects and passed to GenererExportFichier1, which adds
 * a year-prorated amount to the shared _exportFichier1 totals. A blocking error on any line
 * cancels the whole import. Otherwise the lines are written to CHARGE1 through EnregistrerListe,
 * the totals go to ExportFichier1.txt, and two summary reports are attached. CreationTable drops
 * and recreates CHARGE1, and RecupererFichierCharge1 reads it back through
 * TransformationEnListObjet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Configuration;
using System.Data;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.SERVICE;
namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Handles input file number ID_FIC; an instance keeps its _exportFichier1 totals between
    /// calls.
    /// </summary>
    public class Fichier1_Srv : FicEntreeBase_Srv
    {

        /// <summary>
        /// Used in the error file name, in FichierImport and as the "F1-" prefix of every control
        /// code this class emits.
        /// </summary>
        public const int ID_FIC = 1;

        /// <summary>
        /// Returns the dsControle with every error, warning and report for the file. An
        /// AnnulationImportException is swallowed, so the control set still comes back. Any other
        /// exception is wrapped in AramisException, and the finally block has already recorded the
        /// control and validated the imports before it reaches the caller.
        /// </summary>
        public dsControle ControleFichierCharge1(string nomfichier)
        {
            // The error file name is NOM_FIC_ERREUR followed by "1.csv"; the same name is handed
            // to EnregistrerDsControl in the finally block.
            string nomFicErreur = NOM_FIC_ERREUR + ID_FIC + ".csv";
            VerifierFichierOuvert(_nomRepFichiers + nomFicErreur);

            dsControle ctle = new dsControle();
            ctle.FichierEnControl = new FichierImport(ID_FIC, nomfichier);

            StreamReader fichier = null;

            RPSSSrv rpsssrv= new RPSSSrv();

            bool annulation = false;
            bool erreur = false;
            // Every control code is this prefix plus a code, e.g. "F1-C03", or "F1-" plus the
            // NomCtrl of a generic control.
            string num_ctl = "F" + ID_FIC + "-"; // initialisation du numero de control

            int indexLigne = 0; // index de ligne
            // Zero-based positions of the six fields; the field-count check below compares against
            // 6, so changing the layout means updating both.
            int iIdentSejour = 0;
         
            int iTypeDepense = 1;
            int iDateDebutPrest = 2;
            int iDateFinPrest = 3;
            int iNaturedate = 4;
            int iMontant = 5;


            // Accepted expense types; the same three keys label the reports through dicTypeCharge.
            ArrayList listTypeCharge = new ArrayList(new String[] { "1", "2", "3" });

            Dictionary<string, string> dicTypeCharge = new Dictionary<string, string>();
            dicTypeCharge.Add("1", "1 : Matériel médical « liste traceurs »");
            dicTypeCharge.Add("2", "2 : Matériel médical « hors liste traceurs »");
            dicTypeCharge.Add("3", "3 : Matériel à pression négative");

            ArrayList listNatureDate = new ArrayList(new String[] { "1", "2", "3" });

            // Both totals are seeded with 0 for each type. The additions after validation then
            // never miss a key, and the reports list all three types even when a type has no line.
            Dictionary<string, decimal> dicMntTypeCharge = new Dictionary<string, decimal>();
            Dictionary<string, long> dicNbrJourTypeCharge = new Dictionary<string, long>();

            foreach (string typeCharge in listTypeCharge)
            {
                dicMntTypeCharge.Add(typeCharge, 0);
                dicNbrJourTypeCharge.Add(typeCharge, 0);
            }

            // Built by plain concatenation: the APR_DOSSIER_HAD setting, then the year with no
            // separator added, then a backslash and REP_EXPORT. Any separator before the year has
            // to come from the setting itself.
            string nomRepExport = ConfigurationManager.AppSettings["APR_DOSSIER_HAD"] + Etat.ANNEE_EN_COURS + "\\" + System.Configuration.ConfigurationManager.AppSettings["REP_EXPORT"]; // répertoire où les fichiers sont exportés

            List<Fichier1> lstCharge = new List<Fichier1>();
            List<RPSS> lstRpss = new List<RPSS>();
            RPSS rpss = new RPSS();

           
            try
            {
                if (!Directory.Exists(nomRepExport)) //Dossier des exports
                {
                    Directory.CreateDirectory(nomRepExport);
                }
                // The previous export is deleted before reading, so a cancelled or failed import
                // leaves no ExportFichier1.txt behind.
                if (File.Exists(nomRepExport + "\\ExportFichier1.txt"))
                {
                    File.Delete(nomRepExport + "\\ExportFichier1.txt");
                }

                fichier = new StreamReader(nomfichier);

                 
                string ligne = null;


                // Drops and recreates CHARGE1 before any line is read, so the table is left empty
                // when the import is cancelled; EnregistrerListe recreates it again before
                // inserting.
                CreationTable();

                while ((ligne = fichier.ReadLine()) != null)
                {
                    Fichier1 cha = new Fichier1();
                    // Per-line state (cha, the stay list, rpss and the error flag) is reset here,
                    // and only annulation carries over. indexLigne is incremented before the
                    // blank-line test, so reported numbers count blank lines too.
                    lstRpss = new List<RPSS>();
                    rpss = new RPSS();
                    erreur = false;
                    indexLigne++;

                    ligne = ligne.Trim();

                    //On tue les lignes vides
                    if (!(string.IsNullOrEmpty(ligne)))
                    {
                        // On contrôle délimiteur
                        if (!controledelimiteur(ligne))
                        {

                            // The delimiter and field-count checks are chained with else if, so a
                            // line reports at most one of CG001 and CG002. Either one skips all
                            // field checks for that line.
                            AjouterErreurDsControl(ref ctle, num_ctl + Controle.CHP_CG001.NomCtrl, Controle.LIB_CG001, ligne, true, indexLigne);
                            erreur = true;
                        }
                        // On contrôle nombre de zone
                        else if (!controleNombreChamp(ligne, 6))
                        {
                            AjouterErreurDsControl(ref ctle, num_ctl + Controle.CHP_CG002.NomCtrl, Controle.LIB_CG002, ligne, true, indexLigne);
                            erreur = true;
                        }

                        // On continue que s'il n'y a pas d'erreur
                        if (!erreur)
                        {
                            // on découpe la ligne dans un tableau pour avoir tous les champs
                            string[] champ = ligne.Split(';');
                            // on transforme les Þ en ;
                            Utils.TransformationParametre(ref champ,ref ligne);

                            

                            //Identifiant du séjour
                            if (!controlChampNonNull(champ[iIdentSejour]))
                            {
                                // An empty stay identifier is blocking. IdentSejour and
                                // NumSequentiel then stay empty, and the stay-level checks further
                                // down are skipped because lstRpss is still empty.
                                AjouterErreurDsControl(ref ctle, num_ctl + Controle.CHP_CG006.NomCtrl, Controle.LIB_CG006, ligne, true, indexLigne);
                                erreur = true;
                            }
                            else if (lstRpss.Count <= 0 || (lstRpss.Count > 0 && lstRpss[0].NumsejourHAD != champ[iIdentSejour]) )
                            {
                                // lstRpss is reset for every line, so this lookup runs for each
                                // line with a non-empty identifier; the first attempt uses the
                                // value exactly as written.
                                lstRpss = rpsssrv.ObtenirRpssParId(champ[iIdentSejour]);
                                if (lstRpss.Count == 0)
                                {
                                    // Fallback on the normalised form: upper case, left-padded
                                    // with '0' to 20 characters. For example, "ab123" becomes
                                    // fifteen zeros followed by "AB123", and that normalised value
                                    // is the one stored when it matches.
                                    lstRpss = rpsssrv.ObtenirRpssParId(champ[iIdentSejour].ToUpper().PadLeft(20, '0'));
                                    if (lstRpss.Count == 0)
                                    {
                                        // A stay found under neither form is blocking (CG007).
                                        AjouterErreurDsControl(ref ctle, num_ctl + Controle.CHP_CG007.NomCtrl, Controle.LIB_CG007, ligne, true, indexLigne);
                                        erreur = true;
                                    }
                                    else
                                    {
                                        cha.IdentSejour = champ[iIdentSejour].ToUpper().PadLeft(20, '0');
                                        // Only the first returned stay is used, here and in the
                                        // date checks below.
                                        cha.NumSequentiel = lstRpss[0].NumSequentielSejour;
                                    }
                                }
                                else
                                {
                                    cha.IdentSejour = champ[iIdentSejour];
                                    cha.NumSequentiel = lstRpss[0].NumSequentielSejour;
                                }
                            }

                            //Dates de la location
                            if (rpss.DateSortieSejour != DateTime.MaxValue)
                            {
                                // A missing start or end date is only a warning and does not set
                                // erreur: C03 for types 1 and 3, C04 otherwise. The date keeps its
                                // MinValue or MaxValue default.
                                if (!controlChampNonNull(champ[iDateDebutPrest]))
                                {
                                    if (champ[iTypeDepense] == "1" || champ[iTypeDepense] == "3")
                                    {
                                        AjouterErreurDsControl(ref ctle, num_ctl + "C03", Controle.AU_MOINS_UNE_DATE_MANQ2, ligne, false,indexLigne);
                                    }
                                    else
                                    {
                                        AjouterErreurDsControl(ref ctle, num_ctl + "C04", Controle.AU_MOINS_UNE_DATE_MANQ, ligne, false,indexLigne);
                                    }
                                }
                                else
                                {
                                    // A date that is present but malformed is blocking (CG003).
                                    if (!controlDate(champ[iDateDebutPrest]))
                                    {
                                        AjouterErreurDsControl(ref ctle, num_ctl +  Controle.CHP_CG003.NomCtrl, Controle.LIB_CG003, ligne, true,indexLigne);
                                        erreur = true;
                                    }
                                    else if (champ[iDateDebutPrest] != String.Empty)
                                    {
                                        // The eight characters are read as day, month and year and
                                        // rebuilt with slashes, e.g. "15032024" becomes
                                        // "15/03/2024", which DateTime.Parse reads with the
                                        // current culture.
                                        cha.DateDebut = DateTime.Parse(champ[iDateDebutPrest].Substring(0, 2) + "/" + champ[iDateDebutPrest].Substring(2, 2) + "/" + champ[iDateDebutPrest].Substring(4, 4));
                                    }
                                }

                                if (!controlChampNonNull(champ[iDateFinPrest]))
                                {
                                    if (champ[iTypeDepense] == "1" || champ[iTypeDepense] == "3")
                                    {
                                        AjouterErreurDsControl(ref ctle, num_ctl + "C03", Controle.AU_MOINS_UNE_DATE_MANQ2, ligne, false,indexLigne);
                                    }
                                    else
                                    {
                                        AjouterErreurDsControl(ref ctle, num_ctl + "C04", Controle.AU_MOINS_UNE_DATE_MANQ, ligne, false,indexLigne);
                                    }
                                }
                                else
                                {
                                    if (!controlDate(champ[iDateFinPrest]))
                                    {
                                        AjouterErreurDsControl(ref ctle, num_ctl +  Controle.CHP_CG003.NomCtrl, Controle.LIB_CG003, ligne, true,indexLigne);
                                        erreur = true;
                                    }
                                    else if (champ[iDateFinPrest] != String.Empty)
                                    {
                                        // The end date is rebuilt the same way as the start date.
                                        cha.DateFin = DateTime.Parse(champ[iDateFinPrest].Substring(0, 2) + "/" + champ[iDateFinPrest].Substring(2, 2) + "/" + champ[iDateFinPrest].Substring(4, 4));
                                    }
                                }
                            }

                            //Type de charge
                            if (!controlChampNonNull(champ[iTypeDepense]))
                            {
                                // An empty type gives C01 and a value outside "1" to "3" gives
                                // C02, both blocking. Only accepted values are converted, so
                                // Typedepense stays 0 otherwise.
                                AjouterErreurDsControl(ref ctle, num_ctl + "C01", Controle.TYPE_DEP_MANQ, ligne, true,indexLigne);
                                erreur = true;
                            }
                            else if (!listTypeCharge.Contains(champ[iTypeDepense]))
                            {
                                AjouterErreurDsControl(ref ctle, num_ctl + "C02", Controle.TYPE_DEP_NON_ACCEPTE, ligne, true,indexLigne);
                                erreur = true;
                            }
                            else
                            {
                                cha.Typedepense = Convert.ToInt32(champ[iTypeDepense]);
                            }
                            
                            //Nature de la date
                            if (champ[iNaturedate] == string.Empty)
                            {
                                // A missing date nature is only a warning and leaves NatureDate at
                                // 0, while a value outside 1 to 3 is blocking (C10).
                                AjouterErreurDsControl(ref ctle, num_ctl + "C09", Controle.NATURE_MANQ, ligne, false,indexLigne);
                            }
                            else
                            {
                                if (listNatureDate.Contains(champ[iNaturedate]) == false)
                                {
                                    AjouterErreurDsControl(ref ctle, num_ctl + "C10", Controle.NATURE_INVALIDE, ligne, true,indexLigne);
                                    erreur = true;
                                }
                                else
                                {
                                    cha.NatureDate = Convert.ToInt32(champ[iNaturedate]);
                                }
                            }

                            // dMontant stays 0 unless the amount parses, and it is the value added
                            // to the per-type total when the line is kept.
                            decimal dMontant = 0;
                            //Montant de la dépense
                            if (!controlChampNonNull(champ[iMontant]))
                            {
                                // Amount checks run in order: empty (C14), not a decimal (CG004),
                                // then unparsable, zero or negative (C11). All three are blocking.
                                AjouterErreurDsControl(ref ctle, num_ctl +  "C14", String.Format(Controle.MNT_MANQ, " de la location"), ligne, true,indexLigne);
                                erreur = true;
                            }
                            else if (!controlDecimal(champ[iMontant]))
                            {
                                AjouterErreurDsControl(ref ctle, num_ctl + Controle.CHP_CG004.NomCtrl, Controle.LIB_CG004, ligne, true,indexLigne);
                                erreur = true;
                            }
                            else
                            {
                                if (!decimal.TryParse(champ[iMontant], out dMontant) || dMontant <= 0)
                                {
                                    AjouterErreurDsControl(ref ctle, num_ctl + "C11", String.Format(Controle.MNT_ZERO_NEG, " de la location"), ligne, true,indexLigne);
                                    erreur = true;
                                }

                                // Assigned even when C11 fires, but erreur is then set, so the
                                // line is neither stored nor exported.
                                cha.Montant = dMontant;
                            }

                            if(lstRpss.Count > 0)
                            {
                                // The stay-level checks below run only when a stay was found, and
                                // rpss becomes its first match.
                                rpss = lstRpss[0];
                                // C12 fires when neither the line nor the stay has an end date,
                                // that is, both are still DateTime.MaxValue.
                                if (cha.DateFin == DateTime.MaxValue && rpss.DateSortieSejour == DateTime.MaxValue)
                                {
                                    AjouterErreurDsControl(ref ctle, num_ctl + "C12", Controle.DATE_FIN_ABSENTE2, ligne, true, indexLigne);
                                    erreur = true;
                                }

                                // C13 requires both dates to fall in a year before _dateMinAnnee's
                                // year. An absent end date is MaxValue (year 9999), so it cannot
                                // fire then. With _dateMinAnnee in 2024, 10/12/2023 to 20/12/2023
                                // is rejected and 10/12/2023 to 05/01/2024 passes.
                                if (cha.DateDebut.Year < _dateMinAnnee.Year && cha.DateFin.Year < _dateMinAnnee.Year)
                                {
                                    AjouterErreurDsControl(ref ctle, num_ctl + "C13", String.Format(Controle.DATES_ANTERIEURES_ANNEE, Quatevia.ENCC.AramisBase.SERVICE.Etat.ANNEE_EN_COURS), ligne, true,indexLigne);
                                    erreur = true;
                                }

                                // C16 blocks a start year after _dateMaxAnnee's year only while
                                // the stay has no exit date.
                                if (cha.DateDebut.Year > _dateMaxAnnee.Year && rpss.DateSortieSejour == DateTime.MaxValue)
                                {
                                    AjouterErreurDsControl(ref ctle, num_ctl + "C16", String.Format(Controle.DATEDEB_SUPERIEURE_ANNEE, Quatevia.ENCC.AramisBase.SERVICE.Etat.ANNEE_EN_COURS), ligne, true,indexLigne);
                                    erreur = true;
                                }

                                // An end date after the year is only a warning: C17 while the stay
                                // is open, C18 once it has an exit date.
                                if (cha.DateFin != DateTime.MaxValue && cha.DateFin.Year > _dateMaxAnnee.Year)
                                {
                                    if (rpss.DateSortieSejour == DateTime.MaxValue)
                                    {
                                        AjouterErreurDsControl(ref ctle, num_ctl + "C17", String.Format(Controle.DATEFIN_SUPERIEURE_ANNEE, Quatevia.ENCC.AramisBase.SERVICE.Etat.ANNEE_EN_COURS), ligne, false,indexLigne);
                                    }
                                    if (rpss.DateSortieSejour != DateTime.MaxValue)
                                    {
                                        AjouterErreurDsControl(ref ctle, num_ctl + "C18", String.Format(Controle.DATEFIN_SUPERIEURE_ANNEE_SEJ_TERMINE, Quatevia.ENCC.AramisBase.SERVICE.Etat.ANNEE_EN_COURS), ligne, false, indexLigne);
                                    }
                                }

                                // C05 checks for an end before the start; the MinValue and
                                // MaxValue defaults of missing dates can never satisfy it.
                                if (cha.DateFin < cha.DateDebut)
                                {
                                    AjouterErreurDsControl(ref ctle, num_ctl + "C05", Controle.DATE_FIN_INF_DEBUT, ligne, true, indexLigne);
                                    erreur = true;
                                }

                                //Test des dates début et fin location
                                if (champ[iDateDebutPrest] != String.Empty)
                                {
                                    // Start date against the stay: after the exit date is blocking
                                    // (C07), before the entry date only a warning (C15). The
                                    // stay's date is appended to the message.
                                    if (rpss.DateSortieSejour != DateTime.MaxValue && cha.DateDebut > rpss.DateSortieSejour)
                                    {
                                        AjouterErreurDsControl(ref ctle, num_ctl + "C07", Controle.DATE_DEB_SUP_SORTIE + " (" + rpss.DateSortieSejour.ToShortDateString() + ")", ligne, true, indexLigne);
                                        erreur = true;
                                    }
                                    if (cha.DateDebut != DateTime.MinValue && cha.DateDebut < rpss.DateEntreeSejour)
                                    {
                                        AjouterErreurDsControl(ref ctle, num_ctl + "C15", Controle.DATE_DEB_INF_ENTREE + " (" + rpss.DateEntreeSejour.ToShortDateString() + ")", ligne, false, indexLigne);
                                    }
                                }
                                // End date against the stay: before the entry date is blocking
                                // (C06), after the exit date only a warning (C08).
                                if (champ[iDateFinPrest] != String.Empty && cha.DateFin != DateTime.MaxValue)
                                {
                                    if (cha.DateFin < rpss.DateEntreeSejour)
                                    {
                                        AjouterErreurDsControl(ref ctle, num_ctl + "C06", Controle.DATE_FIN_INF_ENTREE + " (" + rpss.DateEntreeSejour.ToShortDateString() + ")", ligne, true, indexLigne);
                                        erreur = true;
                                    }
                                    if (rpss.DateSortieSejour != DateTime.MaxValue && cha.DateFin > rpss.DateSortieSejour)
                                    {
                                        AjouterErreurDsControl(ref ctle, num_ctl + "C08", Controle.DATE_FIN_SUP_SORTIE + " (" + rpss.DateSortieSejour.ToShortDateString() + ")", ligne, false, indexLigne);
                                    }
                                }
                            }

                            // Only lines without a blocking error reach the totals, the stored
                            // list and the export; warnings do not stop them.
                            if (!erreur)
                            {
                                dicMntTypeCharge[champ[iTypeDepense]] = dicMntTypeCharge[champ[iTypeDepense]] + dMontant;

                                if (champ[iDateDebutPrest] != String.Empty && champ[iDateFinPrest] != String.Empty)
                                {
                                    // Rental days count both ends, so 01/03 to 10/03 gives 9 + 1 =
                                    // 10 days. A line missing either date adds nothing here.
                                    dicNbrJourTypeCharge[champ[iTypeDepense]] = dicNbrJourTypeCharge[champ[iTypeDepense]] + (cha.DateFin - cha.DateDebut).Days + 1;
                                }

                                lstCharge.Add(cha);
                                // Adds the line's prorated amount to _exportFichier1 right away,
                                // but the file is written after the loop only if nothing was
                                // cancelled.
                                GenererExportFichier1(cha);
                            }
                        }

                        // annulation never goes back to false. One line with a blocking error
                        // skips saving, export and reports for the whole file, while later lines
                        // are still checked so all their errors get reported.
                        annulation = annulation ? true : erreur;
                    }
                }

                if (annulation == false)
                {
                    // Reached only when no line had a blocking error and no cancellation was
                    // thrown.
                    EnregistrerListe(lstCharge);
                    
                    StreamWriter ficExport = null;
                    // append is false, so the file is overwritten. Each line is the export code, a
                    // fixed field and the total formatted with "##0.00", e.g. 1234.5 is written as
                    // "1234.50" with the current culture's decimal separator.
                    ficExport = new StreamWriter(nomRepExport +"\\ExportFichier1.txt",false,System.Text.Encoding.Default);
                    foreach (string chapitre in _exportFichier1.Keys)
                    {
                        ficExport.WriteLine(chapitre + ";93531012;" + _exportFichier1[chapitre].ToString("##0.00"));
                    }
                    ficExport.Close();


                    Rapport r = new Rapport();

                    r.NumRapport = "R001";
                    r.Description = "Montant total par type de dépense";

                    DataTable rapport = new DataTable();
                    rapport.Columns.Add("Type de dépense");
                    rapport.Columns.Add("Montant");

                    foreach (string typeCharge in dicMntTypeCharge.Keys)
                    {
                        // R001 pairs each type label with the sum of its kept amounts, rounded to
                        // two decimals.
                        rapport.Rows.Add(dicTypeCharge[typeCharge], Math.Round(dicMntTypeCharge[typeCharge], 2));
                    }

                    r.DonneesRapport = rapport;
                    AjouterRapportDsControl(ref ctle, r);

                    r = new Rapport();
                    r.NumRapport = "R002";
                    r.Description = "Nombre total de jours de location par type de dépense";

                    rapport = new DataTable();
                    rapport.Columns.Add("Type de dépense");
                    rapport.Columns.Add("Nombre de jour");

                    foreach (string typeCharge in dicNbrJourTypeCharge.Keys)
                    {
                        // R002 pairs each type label with its inclusive day count.
                        rapport.Rows.Add(dicTypeCharge[typeCharge], dicNbrJourTypeCharge[typeCharge]);
                    }

                    r.DonneesRapport = rapport;
                    AjouterRapportDsControl(ref ctle, r);
                }

           
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // The import is marked cancelled and nothing is rethrown, so the control set is
                // still returned.
                annulation = true;
            }
            catch (Exception e)
            {
                annulation = true;
                // Any other failure also marks the import cancelled, and the finally block runs
                // before the wrapped exception reaches the caller.
                throw new AramisException(e, "ControleFichierCharge1");
            }
            finally
            {
                // Enregistrement résultat du contrôle
                EnregistrerDsControl(ctle, annulation, indexLigne, nomFicErreur);

                // on ferme le fichier
                if (fichier != null)
                {
                    // Closing here releases the input on every path, including failures before or
                    // during the loop.
                    fichier.Close();
                }

                // On valide les imports 
                ValiderImportFichiersEntree();
            }

            // On supprime les libelle erreurs perso dans la dataset de controles
            SupprimerLibelleErreurPerso(ref ctle);
            return ctle;
        }

        /// <summary>
        /// Export totals keyed by export code and filled by GenererExportFichier1. Nothing in this
        /// class clears it, so totals add up across every call on the same instance.
        /// </summary>
        private Dictionary<string, decimal> _exportFichier1 = new Dictionary<string, decimal>();

        /// <summary>
        /// Adds the part of the line's amount that falls inside _dateMinAnnee.._dateMaxAnnee to the
        /// total of its export code, reducing the amount in proportion to the days outside that
        /// range.
        /// </summary>
        public void GenererExportFichier1(Fichier1 charge)
        {
            try
            {
                Dictionary<string, string> dicExport = new Dictionary<string, string>();
                dicExport.Add("1", "ALMMTL");
                dicExport.Add("2", "ALMML");
                dicExport.Add("3", "ALMMPNL");

                int iNbJourHorsAnnee = 0;
                int nbJour = 0;
                decimal montantCharge = 0;

                // Unlike the R002 count, this excludes the +1. When a date is missing it spans to
                // MinValue or MaxValue, a case the test below rules out.
                nbJour = (charge.DateFin - charge.DateDebut).Days;

                // On recalcul le montant
                if (charge.DateDebut < _dateMinAnnee)
                {
                    iNbJourHorsAnnee = (_dateMinAnnee - charge.DateDebut).Days;
                }

                if (charge.DateFin > _dateMaxAnnee)
                {
                    iNbJourHorsAnnee += (charge.DateFin - _dateMaxAnnee).Days;
                }

                // Sans date de début ou de fin, la durée de la location n'est pas connue : le montant est pris en entier
                if (iNbJourHorsAnnee > 0 && nbJour > 0 && charge.DateDebut != DateTime.MinValue && charge.DateFin != DateTime.MaxValue)
                {
                    // Example: 22/12/2023 to 11/01/2024 with _dateMinAnnee at 01/01/2024 gives
                    // nbJour 20 and 10 days outside, so an amount of 100 becomes 100 - 100 * 10 /
                    // 20 = 50.
                    montantCharge = charge.Montant - (charge.Montant * iNbJourHorsAnnee / nbJour);
                }
                else
                {
                    montantCharge = charge.Montant;
                }

                // A type without an export code adds nothing. The first line for a code creates
                // its entry, and later lines add to it.
                if (dicExport.ContainsKey(charge.Typedepense.ToString()))
                {
                    if (_exportFichier1.ContainsKey(dicExport[charge.Typedepense.ToString()].ToString()))
                    {
                        _exportFichier1[dicExport[charge.Typedepense.ToString()].ToString()] = _exportFichier1[dicExport[charge.Typedepense.ToString()].ToString()] + montantCharge;
                    }
                    else
                    {
                        _exportFichier1.Add(dicExport[charge.Typedepense.ToString()].ToString(), montantCharge);
                    }
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererExportFichier1");
            }
        }

        /// <summary>
        /// Enregistrerment de tout les montant dans la table CHARGE1
        /// </summary>
        public void EnregistrerListe(List<Fichier1> lst)
        {
            try
            {
                // Drops and recreates CHARGE1, so after the insert the table holds only this list.
                CreationTable();

                // One Format per line carries the seven column values for the named parameters of
                // the insert below; Id is left to the table's autoincrement.
                List<Format> lstFormat = new List<Format>();
                Format format;
                foreach (Fichier1 o in lst)
                {
                    format = new Format();
                    format.ChampFormat.Add(new ChampFormat("IdentSej", 0, 0, DbType.String, o.IdentSejour, null));
                    format.ChampFormat.Add(new ChampFormat("TypeDepense", 1, 0, DbType.Int32, o.Typedepense, null));
                    format.ChampFormat.Add(new ChampFormat("DateDebut", 2, 0, DbType.DateTime, o.DateDebut, null));
                    format.ChampFormat.Add(new ChampFormat("DateFin", 3, 0, DbType.DateTime, o.DateFin, null));
                    format.ChampFormat.Add(new ChampFormat("NatureDate", 4, 0, DbType.Int32, o.NatureDate, null));
                    format.ChampFormat.Add(new ChampFormat("Montant", 4, 0, DbType.Decimal, o.Montant, null));
                    format.ChampFormat.Add(new ChampFormat("NumSequentiel", 0, 0, DbType.String, o.NumSequentiel, null));
                    
                    lstFormat.Add(format);
                }
                // All lines go through one Insertion call. A false result becomes an exception
                // carrying the SQL text, wrapped like any other failure.
                if (!Etat.BaseEtab.Insertion("insert into CHARGE1 (IdentSej, TypeDepense, DateDebut, DateFin, NatureDate, Montant, NumSequentiel) values (@IdentSej, @TypeDepense,  @DateDebut, @DateFin, @NatureDate, @Montant, @NumSequentiel);", lstFormat))
                {
                    throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE, "insert into CHARGE1 (IdentSej, TypeDepense, DateDebut, DateFin, NatureDate, Montant, NumSequentiel) values (@IdentSej, @TypeDepense,  @DateDebut, @DateFin, @NatureDate, @Montant, @NumSequentiel);"));
                }
            }
            catch (Exception e)
            {
                // The wrapped exception carries the label EnregistrerListeChargeMatMed, not this
                // method's name.
                throw new AramisException(e, "EnregistrerListeChargeMatMed");
            }
        }

        /// <summary>
        /// récupération de tout les Charges
        /// </summary>
        public List<Fichier1> RecupererFichierCharge1()
        {
            try
            {
                // A missing CHARGE1 table yields an empty list rather than a query error.
                if (Etat.BaseEtab.VerificationTableExist("CHARGE1"))
                {
                    // The column order of this select must match the positions read in
                    // TransformationEnListObjet.
                    return TransformationEnListObjet(Etat.BaseEtab.Selection("select Id, IdentSej, TypeDepense, DateDebut, DateFin, NatureDate, Montant, NumSequentiel from CHARGE1"));
                }
                else
                {
                    return new List<Fichier1>();
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererFichierCharge1");
            }
        }

        /// <summary>
        /// Methode qui transforme une Liste d'Object en Liste d'objet metier
        /// </summary>
        private List<Fichier1> TransformationEnListObjet(List<List<object>> list)
        {
            List<Fichier1> lstCha = new List<Fichier1>();
            try
            {
                Fichier1 objMetier;
                foreach (List<object> rowParam in list)
                {
                    objMetier = new Fichier1();
                    // Positions follow the select in RecupererFichierCharge1. Montant is stored as
                    // REAL and converted back to decimal here.
                    objMetier.Id = Convert.ToInt32(rowParam[0]);
                    objMetier.IdentSejour = Convert.ToString(rowParam[1]);
                    objMetier.Typedepense = Convert.ToInt32(rowParam[2]);
                    objMetier.DateDebut = Convert.ToDateTime(rowParam[3]);
                    objMetier.DateFin = Convert.ToDateTime(rowParam[4]);
                    objMetier.NatureDate = Convert.ToInt32(rowParam[5]);
                    objMetier.Montant = Convert.ToDecimal(rowParam[6]);
                    objMetier.NumSequentiel = Convert.ToString(rowParam[7]);
                 
                    lstCha.Add(objMetier);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformationEnListObjet");
            }
            return lstCha;
        }

        /// <summary>
        /// Création de la table CHARGE
        /// </summary>
        private void CreationTable()
        {
            // Drop then create: earlier content of CHARGE1 is lost on each call, and a failure in
            // either step throws.
            if (Etat.BaseEtab.VerificationTableExist("CHARGE1"))
            {
                if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, "CHARGE1")))
                {
                    throw new Exception("Problème suppression table CHARGE1");
                }
            }
            // IdentSej is varchar(20), matching the 20-character padded identifiers, and the index
            // is on that column.
            if (!Etat.BaseEtab.CreationNouvelleTable("CREATE TABLE CHARGE1 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20), TypeDepense INTEGER, DateDebut DateTime, DateFin DateTime, NatureDate INTEGER, Montant REAL, NumSequentiel varchar(5));"
                                    + "CREATE INDEX IDX_CH1_IDENT_SEJ on CHARGE1 (IdentSej);"
                ))
            {
                throw new Exception("Problème création table CHARGE1");
            }
        }
    }
}
