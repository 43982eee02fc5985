/*
 * Checks an imported semicolon-style delimited charges file of seven fields per line. Each line's
 * errors and warnings go into a dsControle result, and each valid line is collected. Valid lines
 * also feed per-type totals, a count per days-covered value and a per-category export sum. Only
 * when no line raised a blocking error are the lines written to the CHARGE3 table, the export text
 * file written and two reports attached. In every case the control dataset is saved in the finally
 * block. CreationTable drops and recreates CHARGE3 before reading, and EnregistrerListe does it
 * again before inserting.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.Service;
using System.Data;
using System.Windows.Forms;

#endregion
namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Traitements Fichier3_Srv
    /// </summary>
    public class Fichier3_Srv : FicEntreeBase_Srv
    {
        /// <summary>
        /// Used both to name the control file (NOM_FIC_ERREUR followed by 3 and ".csv") and to
        /// build the "F3-" prefix of every error key produced for this file.
        /// </summary>
        public const int ID_FIC = 3;




        /// <summary>
        /// Reads the file at nomfichier line by line and runs field, cross-field and stay checks on
        /// each line. It then saves results and reports only if every line passed, and returns the
        /// control dataset holding errors, warnings and reports. An AnnulationImportException is
        /// swallowed and marks the import as cancelled. Any other exception is wrapped in
        /// AramisException after the control data has been saved.
        /// </summary>
        public dsControle ControleFichierCharge3(string nomfichier)
        {
            // Constriuction du nom du fichier de control
            string nomFichierControle = NOM_FIC_ERREUR + ID_FIC + ".csv";
            // Checked before anything else so that the control file that EnregistrerDsControl
            // writes at the end is not held open elsewhere.
            VerifierFichierOuvert(_nomRepFichiers + nomFichierControle);

            dsControle dsControle1 = new dsControle();
            // Ties the control result to this file type and the imported path, so errors and
            // reports added later are attached to it.
            dsControle1.FichierEnControl = new FichierImport(ID_FIC, nomfichier);

            // Declared outside the try so the finally block can close it even when reading fails
            // part way.
            StreamReader monStreamReader = null; // Lecteur du fichier importé

            //Classe utilisée pour la vérification des numéro de séjour
            RPSSSrv rpssSrv = new RPSSSrv();

            //indice du champ selon les colonnes du fichier

            int C_F3_IDENTSEJ = 0;//IDENTIFIANT DU SEJOUR / TRAJET / SEANCE
            // Zero-based column positions after splitting a line, which controleNombreChamp
            // requires to be exactly seven fields.
            int C_F3_TYPEDEP = 1;//TYPE DE DEPENSE
            int C_F3_MONTANT = 2;//MONTANT
            int C_F3_DATE = 3;//DATE
            int C_F3_ORIGINEDATE = 4;//NATURE DE LA DATE
            int C_F3_NBJOURS = 5;//NB JOURS COUVERTS
            int C_F3_UCDLPP = 6;//UCD/LPP

            #region codes type de dépense

            // Accepted expense-type codes, compared as raw text. "010" or " 10" is rejected
            // because Contains does string equality.
            ArrayList TabCodeTypedepense = new ArrayList(new string[] {"10", "11", "12", "13", "14", "15", "16", "17", "18", "19", "20","21"});
            // Labels shown in report R004; keyed by the same codes as TabCodeTypedepense so every
            // total has a label.
            Dictionary<string, string> dicCodesTypeDep = new Dictionary<string, string>();
            dicCodesTypeDep.Add("10", "10 : Spécialités pharmaceutiques facturables en sus");
            dicCodesTypeDep.Add("11", "11 : Spécialités pharmaceutiques  « liste traceur complémentaire ENC »");
            dicCodesTypeDep.Add("12", "12 : Spécialités pharmaceutiques  « hors liste traceur »");
            dicCodesTypeDep.Add("13", "13 : Médicaments sous ATU");
            dicCodesTypeDep.Add("14", "14 : PSL");
            dicCodesTypeDep.Add("15", "15 : Consommables médicaux « liste traceurs »");
            dicCodesTypeDep.Add("16", "16 : Consommables médicaux « hors liste traceurs »");
            dicCodesTypeDep.Add("17", "17 : Sous-traitance - Laboratoire");
            dicCodesTypeDep.Add("18", "18 : Sous-traitance – Imagerie");
            dicCodesTypeDep.Add("19", "19 : Autres sous-traitances ");
            dicCodesTypeDep.Add("20", "20 : Transport des patients");
            dicCodesTypeDep.Add("21", "21 : Spécialités pharmaceutiques Médicaments couteux hors liste en sus et hors ATU - Recueil FICHCOMP");


            #endregion

            #region codes nature de la date

            // Accepted date-nature codes, compared as raw text like the expense types.
            ArrayList TabCodeOrigineDate = new ArrayList(new string[] {"1", "2", "3", "4", "5", "9", "11", "12", "13", "14","15"});

            #endregion

            // dictionnaire d'enregistrement des mnt
            Dictionary<string, decimal> dicMntParTypeDepense = new Dictionary<string, decimal>();

            // Pre-seeds a zero total for every accepted type, so report R004 lists all twelve
            // types even when a type has no line, and the later += never hits a missing key.
            foreach (string code in TabCodeTypedepense)
            {
                dicMntParTypeDepense.Add(code, 0);
            }

            //Indicateur d'erreurs au niveau fichier
            bool annulation = false;
            // Reset for each line; annulation keeps the file-level result and becomes true as soon
            // as any line sets this flag.
            bool erreur = false; // Indicateur d'erreurs au niveau ligne, true si erreur

            // Prefix of every error key, so a key reads "F3-" followed by the control code, for
            // example "F3-CG001".
            string debase = "F" + ID_FIC + "-"; // cle du fichier de controle
            // Incremented before each line is handled, so the first line is reported as 1, and
            // blank lines still count.
            int numLigne = 0; //On commence à 1
            //controleur pour comptabilisé les nb de jours couverts
            Dictionary<string, decimal> dicNbJoursCouv = new Dictionary<string, decimal>();
            //var liste des charge
            List<Fichier3> lstFichier3 = new List<Fichier3>();
            // Replaced by a fresh instance at the top of each line, so values from a rejected line
            // never leak into the next one.
            Fichier3 unCharge = new Fichier3();
            // LISTE RPSS UTILISE POUR LA VERIF D'EXISTANCE DU SEQUENTIEL DES SEJOUR
            List<RPSS> lstRpss = new List<RPSS>();
            // Ends up as the stay whose sequence covers the charge date, or the first stay found
            // when none covers it.
            RPSS rpssTemp = new RPSS();
            List<string> lstErreurHorsMultiThread = new List<string>();
            // The export folder lives under the current establishment's folder, with its relative
            // name taken from the REP_EXPORT application setting.
            string exportDirCharge3 = Etat.EtabEnCours.CheminEtablissement + ConfigurationSettings.AppSettings["REP_EXPORT"];

            try
            {
                // The folder is created if missing and any earlier ExportFichier3.txt removed, so
                // a cancelled import leaves no export file from a previous run.
                if (!Directory.Exists(exportDirCharge3))
                    Directory.CreateDirectory(exportDirCharge3);

                if (File.Exists(exportDirCharge3 + @"\ExportFichier3.txt"))
                    File.Delete(exportDirCharge3 + @"\ExportFichier3.txt");

                //Ouverture du fichier 
                monStreamReader = new StreamReader(nomfichier);
                string ligne = null;
                // CHARGE3 is dropped and recreated before any line is read, so the table holds no
                // rows from an earlier import whatever the outcome of this one.
                CreationTable();
                // Lecture du fichier ligne par ligne
                while ((ligne = monStreamReader.ReadLine()) != null)
                {
                    unCharge = new Fichier3();
                    // Because the list is emptied here, the stay lookup further down runs again
                    // for every line that has an identifier.
                    lstRpss = new List<RPSS>();
                    //montant global
                    decimal mntGbl = 0;
                    //Initialisation de l'indicateur d'erreur 
                    erreur = false;
                    numLigne += 1;

                    // Leading and trailing spaces are removed first, so a line of only spaces
                    // counts as blank and is skipped without an error.
                    ligne = ligne.Trim();
                    // On vérifie que la ligne n'est pas vide
                    if (!String.IsNullOrEmpty(ligne))
                    {
                        // Structural checks come first: a missing delimiter (CG001) or a field
                        // count other than seven (CG002) marks the line in error, and all field
                        // checks below are then skipped.
                        if (!controledelimiteur(ligne))
                        {
                            AjouterErreurDsControl(ref dsControle1, debase + "CG001", Controle.LIB_CG001, ligne,
                                                   true, numLigne);
                            erreur = true;
                        }
                        else if (!controleNombreChamp(ligne, 7))
                        {
                            AjouterErreurDsControl(ref dsControle1, debase + "CG002", Controle.LIB_CG002, ligne,
                                                   true, numLigne);
                            erreur = true;
                        }

                        // The split still happens on a structurally bad line, since
                        // TransformationParametre works on both the values and the line text used
                        // in error messages.
                        var arTemp = ligne.Split(new char[] { TOKEN_SEPARATEUR }); // Tableau de valeurs de la ligne traitée

                        // modification de la ligne pour le traitement dans l'erreur si erreur
                        Utils.TransformationParametre(ref arTemp, ref ligne);


                        // Field checks run only on structurally valid lines, where all seven
                        // indices are known to exist.
                        if (!erreur)
                        {
                            //IDENTIFIANT DU SEJOUR / TRAJET / SEANCE
                            if (!controlChampNonNull(arTemp[C_F3_IDENTSEJ]))
                            {
                                AjouterErreurDsControl(ref dsControle1, debase + "CG006", Controle.LIB_CG006,
                                                       ligne, true, numLigne);
                                erreur = true;
                            }
                            else
                            {
                                // Si le numéro de séquence et le numéro de séjours ne sont pas dans la dernière liste d'analyse
                                if (lstRpss.Count <= 0 ||
                                    (lstRpss.Count > 0 && lstRpss[0].NumsejourHAD != arTemp[C_F3_IDENTSEJ]))
                                {
                                    // On recherche le numéro de séquence et le numéro de séjour dans la structure supposée valide de type NSS
                                    lstRpss = rpssSrv.ObtenirRpssParId(arTemp[C_F3_IDENTSEJ]);

                                    // When the identifier as typed finds no stay, it is
                                    // upper-cased and left-padded with zeros and looked up again.
                                    // MCO establishments pad to 9 characters and others to 20, so
                                    // "12a" becomes "00000012A" under MCO.
                                    if (lstRpss.Count == 0)
                                    {

                                        if (Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.Statut == AramisBase.DOMAINE.Statut.MCO)
                                        {
                                            // On recherche le numéro de séquence et le numéro de séjour dans la structure supposée valide de type Séquence ou SequenceIndentité
                                            lstRpss = rpssSrv.ObtenirRpssParId(arTemp[C_F3_IDENTSEJ].ToUpper().PadLeft(9,'0'));
                                        }
                                        else
                                        {
                                            // On recherche le numéro de séquence et le numéro de séjour dans la structure supposée valide de type Séquence ou SequenceIndentité
                                            lstRpss = rpssSrv.ObtenirRpssParId(arTemp[C_F3_IDENTSEJ].ToUpper().PadLeft(20, '0'));
                                        }
                                        // Both lookups failed, so the stay is unknown (CG007) and
                                        // the line is blocking.
                                        if (lstRpss.Count == 0)
                                        {
                                            AjouterErreurDsControl(ref dsControle1, debase + "CG007", Controle.LIB_CG007,
                                                                   ligne, true, numLigne);
                                            erreur = true;
                                        }
                                        else
                                        {
                                            // When the padded form matched, the padded form is
                                            // what gets stored, matching the width used for the
                                            // lookup.
                                            if (Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.Statut == AramisBase.DOMAINE.Statut.MCO)
                                            {
                                                unCharge.IdentSejour = arTemp[C_F3_IDENTSEJ].ToUpper().PadLeft(9, '0');
                                            }
                                            else
                                            {
                                                unCharge.IdentSejour = arTemp[C_F3_IDENTSEJ].ToUpper().PadLeft(20, '0');
                                            }
                                            unCharge.NumSequentiel = lstRpss[0].NumSequentielSejour;
                                        }
                                    }
                                    else
                                    {
                                        // When the identifier matched as typed it is stored
                                        // unchanged. NumSequentiel comes from the first stay
                                        // returned in either case.
                                        unCharge.IdentSejour = arTemp[C_F3_IDENTSEJ];
                                        unCharge.NumSequentiel = lstRpss[0].NumSequentielSejour;
                                    }
                                }
                            }

                            //On vérifie si les champs obligatiore TYPE DE DEPENSE sont non null
                            if (!controlChampNonNull(arTemp[C_F3_TYPEDEP]))
                            {
                                // Missing type gives C_01 and an unknown code gives C_02, both
                                // blocking. The two branches are exclusive, so only one of them is
                                // reported per line.
                                AjouterErreurDsControl(ref dsControle1, debase + Controle.C_01, Controle.TYPE_DEP_MANQ,
                                                       ligne, true, numLigne);
                                erreur = true;
                            }
                            //controle type de depense accepté
                            else if (!TabCodeTypedepense.Contains(arTemp[C_F3_TYPEDEP]))
                            {
                                AjouterErreurDsControl(ref dsControle1, debase + Controle.C_02, Controle.TYPE_DEP_NON_ACCEPTE,
                                                       ligne, true, numLigne);
                                erreur = true;
                            }

                            // An empty date nature is only a warning (the flag passed is false and
                            // erreur is untouched), while a non-empty value outside
                            // TabCodeOrigineDate is blocking (C_10).
                            if (arTemp[C_F3_ORIGINEDATE] == string.Empty)
                            {
                                AjouterErreurDsControl(ref dsControle1, debase + Controle.C_09, Controle.NATURE_MANQ,
                                                       ligne, false, numLigne);
                            }
                            else if (!TabCodeOrigineDate.Contains(arTemp[C_F3_ORIGINEDATE]))
                            {
                                AjouterErreurDsControl(ref dsControle1, debase + Controle.C_10, Controle.NATURE_INVALIDE,
                                                       ligne, true, numLigne);
                                erreur = true;
                            }

                            //conversion du type de dépense en int pour faciliter les comparaison
                            var typeDepense = -1;
                            //Transformation de cette valeur en numérique
                            if (Int32.TryParse(arTemp[C_F3_TYPEDEP], out typeDepense))
                            {
                                // Int32.TryParse sets typeDepense to 0 when parsing fails, so the
                                // -1 start value never survives. Later range checks therefore
                                // treat an unparsable type as 0.
                                unCharge.Typedepense = typeDepense;
                            }

                            //conversion du nature de la date en int pour faciliter les comparaison
                            var OrigineDate = -1;
                            //Transformation de cette valeur en numérique
                            if (Int32.TryParse(arTemp[C_F3_ORIGINEDATE], out OrigineDate))
                            {
                                // Likewise OrigineDate becomes 0 when the nature is empty or not
                                // numeric, which keeps it out of every nature-based check below.
                                unCharge.NatureDate = OrigineDate;
                            }

                            #region Date

                            // A missing date is a warning only (C_07), leaving unCharge.Date at
                            // its default so the stay date checks further down are skipped.
                            if (!controlChampNonNull(arTemp[C_F3_DATE]))
                            {
                                AjouterErreurDsControl(ref dsControle1, debase + Controle.C_07, string.Format(Controle.DATE_MANQ, ""),
                                                       ligne, false, numLigne);
                            }
                            else
                                if (!controlDate(arTemp[C_F3_DATE]))
                                {
                                    // controlDate decides the date is malformed (CG003), and the
                                    // line is blocking.
                                    AjouterErreurDsControl(ref dsControle1, debase + "CG003", Controle.LIB_CG003,
                                                           ligne, true, numLigne);
                                    erreur = true;
                                }
                                else
                                {
                                    // The text is taken as ddMMyyyy and rebuilt as "dd/MM/yyyy"
                                    // before parsing, so the result depends on the current culture
                                    // reading day before month.
                                    unCharge.Date = DateTime.Parse(arTemp[C_F3_DATE].Substring(0, 2) + "/" +
                                              arTemp[C_F3_DATE].Substring(2, 2) + "/" +
                                              arTemp[C_F3_DATE].Substring(4, 4));

                                    // Vérification par rapport à l'année de l'étab
                                    if (unCharge.Date < _dateMinAnnee)
                                    {
                                        // Dates before the start of the establishment year are
                                        // blocking (C_17) only for the natures listed. An empty or
                                        // non-numeric nature (OrigineDate 0) lets such a date pass
                                        // this check.
                                        if (OrigineDate == 1 || OrigineDate == 2 || OrigineDate == 3 || OrigineDate == 4 || OrigineDate == 5 || OrigineDate == 9 || OrigineDate == 11 || OrigineDate == 12 || OrigineDate == 13 || OrigineDate == 14 || OrigineDate == 15)
                                        {
                                            AjouterErreurDsControl(ref dsControle1, debase + Controle.C_17,
                                                string.Format(Controle.DATE_INF_MINI, "")
                                                + _annee + " dans le cas où la nature de la date est 1, 2, 3, 4, 5, 9, 11, 12, 13, 14 ou 15 "
                                                , ligne, true, numLigne);
                                            erreur = true;
                                        }


                                    }
                                }
                            #endregion

                            #region montant
                            // Reset so that a missing or malformed amount contributes 0 to the
                            // totals and skips the over-5000 warning.
                            mntGbl = 0;
                            if (!controlChampNonNull(arTemp[C_F3_MONTANT]))
                            {
                                AjouterErreurDsControl(ref dsControle1, debase + Controle.C_19, string.Format(Controle.MNT_MANQ, " en euros")
                                                       , ligne, true, numLigne);
                                erreur = true;
                            }
                            else if (!controlDecimal(arTemp[C_F3_MONTANT]))
                            {
                                AjouterErreurDsControl(ref dsControle1, debase + "CG004", Controle.LIB_CG004,
                                                       ligne, true, numLigne);
                                erreur = true;
                            }
                            else
                            {


                                // A value that passes controlDecimal but is zero or negative is
                                // blocking (C_03). It is still copied to unCharge.Montant, but the
                                // line is not kept because erreur is set.
                                if (!(decimal.TryParse(arTemp[C_F3_MONTANT], out mntGbl)) || mntGbl <= 0)
                                {
                                    AjouterErreurDsControl(ref dsControle1, debase + Controle.C_03, string.Format(Controle.MNT_ZERO_NEG
                                        , " en euros"), ligne, true, numLigne);
                                    erreur = true;
                                }

                                unCharge.Montant = mntGbl;
                            }

                            // Amounts above 5000 euros only raise warning C_20. A line at exactly
                            // 5000 raises nothing.
                            if (mntGbl > 5000)
                            {

                                AjouterErreurDsControl(ref dsControle1, debase + Controle.C_20, string.Format(Controle.MNT_SUP
                                                     , " en euros"), ligne, false, numLigne); // WARNING
                            }
                            #endregion



                            //Champs facultatifs est si non null verifier conformité
                            if (typeDepense >= 15 && typeDepense <= 20 && arTemp[C_F3_UCDLPP].Length > 0)
                            {
                                // For types 15 to 20 any UCD/LPP code is blocking (C_22), and the
                                // code is then not copied to unCharge.
                                AjouterErreurDsControl(ref dsControle1, debase + Controle.C_22, "Code UCD ou LPP présent alors que  type de dépense 15 à 20", ligne, true, numLigne);

                                erreur = true;
                            }
                            else
                            {
                                // Types 10, 11 and 21 expect a code: a missing one is a warning
                                // (C_23), as is a code longer than 13 characters (C_21). The 13
                                // limit matches the varchar(13) column of CHARGE3.
                                if (typeDepense == 10 || typeDepense == 11 || typeDepense == 21)
                                {
                                    if (arTemp[C_F3_UCDLPP].Length == 0)
                                    {
                                        AjouterErreurDsControl(ref dsControle1, debase + Controle.C_23, "Code UCD ou LPP attendu, le type de dépense est " + typeDepense, ligne, false, numLigne); // WARNING
                                    }
                                }

                                if (arTemp[C_F3_UCDLPP].Length > 13)
                                {
                                    AjouterErreurDsControl(ref dsControle1, debase + Controle.C_21, "Code UCD ou LPP invalide, entier sur 13 caractéres maximum attendus", ligne, false, numLigne); // WARNING
                                }

                                // Copied even when a warning was raised, so an overlong code still
                                // reaches the insert.
                                unCharge.CodeUCD = arTemp[C_F3_UCDLPP];
                            }

                            // The type/nature compatibility check only runs on a line with no
                            // blocking error so far, so it never repeats a problem already
                            // reported. It also needs both values parsed to positive numbers.
                            if (!erreur)
                            {
                                //controle incompatibilité  si erreur pas dinstantiation et natdat et tydep sup a 0 
                                if (typeDepense > 0 && OrigineDate > 0)
                                {
                                    // Each rule pairs a type range with forbidden natures, all
                                    // giving C_13. Types 10–16 and 21 reject natures 4, 5, 14 and
                                    // 15. Types 17–19 reject 1, 2, 3, 5, 11, 12, 13 and 15. Type
                                    // 20 rejects 1, 2, 3, 4, 11, 12, 13 and 14. For example, type
                                    // 12 with nature 5 is rejected.
                                    if (((typeDepense >= 10 && typeDepense <= 16) || typeDepense == 21) && (OrigineDate == 4 || OrigineDate == 5 || OrigineDate == 14 || OrigineDate == 15))
                                    {
                                        AjouterErreurDsControl(ref dsControle1, debase + Controle.C_13, Controle.TYPE_DEP_INCOMP,
                                                               ligne, true, numLigne);
                                        erreur = true;
                                    }
                                    else if ((typeDepense >= 17 && typeDepense <= 19) && (OrigineDate == 1 || OrigineDate == 2 || OrigineDate == 3 || OrigineDate == 5 || OrigineDate == 11 || OrigineDate == 12 || OrigineDate == 13 || OrigineDate == 15))
                                    {
                                        AjouterErreurDsControl(ref dsControle1, debase + Controle.C_13, Controle.TYPE_DEP_INCOMP,
                                                               ligne, true, numLigne);
                                        erreur = true;
                                    }
                                    else if (typeDepense == 20 && (OrigineDate == 1 || OrigineDate == 2 || OrigineDate == 3 || OrigineDate == 4 || OrigineDate == 11 || OrigineDate == 12 || OrigineDate == 13 || OrigineDate == 14))
                                    {
                                        AjouterErreurDsControl(ref dsControle1, debase + Controle.C_13, Controle.TYPE_DEP_INCOMP,
                                                               ligne, true, numLigne);
                                        erreur = true;
                                    }

                                }

                            }

                            //controles entre date du sejour et date initial
                            if (lstRpss.Count > 0)
                            {
                                // Stay date checks need both a found stay and a parsed date. A
                                // missing or malformed date leaves Date at its default and skips
                                // them.
                                if (unCharge.Date != default(DateTime))
                                {
                                    rpssTemp = lstRpss[0];
                                    // Picks the first sequence whose range contains the charge
                                    // date, with a default exit date treated as still open. If
                                    // none matches, rpssTemp stays on the first stay and
                                    // NumSequence is left unset.
                                    foreach (RPSS temp in lstRpss)
                                    {

                                        if (unCharge.Date >= temp.DateEntreeSequence)
                                        {
                                            if (temp.DateSortieSequence == default(DateTime) || unCharge.Date <= temp.DateSortieSequence)
                                            {
                                                rpssTemp = temp;
                                                unCharge.NumSequence = rpssTemp.NumSequence;
                                                break;
                                            }
                                        }
                                    }




                                    // si le sejour n'a pas de date de sortie définitif et la date de l'actes est superieur au (maxi de l'annee étab)
                                    if (rpssTemp.DateSortieSejour == DateTime.MaxValue && unCharge.Date > _dateMaxAnnee)
                                    {

                                        // A stay whose exit date is DateTime.MaxValue counts as
                                        // not finished, and a charge dated after the end of the
                                        // establishment year is then blocking (C_16).
                                        AjouterErreurDsControl(ref dsControle1, debase + Controle.C_16,
                                            string.Format(Controle.SEJ_NON_TER_DATE_SUP_MAXI, "")
                                            + _annee, ligne, true, numLigne);
                                        erreur = true;

                                    }

                                    if (OrigineDate == 1 || OrigineDate == 11)
                                    {
                                        // For natures 1 and 11 a date before the stay's entry is
                                        // blocking (C_04). For natures 2–9 and 12–15 the same case
                                        // is only warning C_06, below.
                                        if (unCharge.Date < rpssTemp.DateEntreeSejour)
                                        {
                                            AjouterErreurDsControl(ref dsControle1, debase + Controle.C_04, Controle.DATE_ADM_INF_ENTREE_SEJ
                                                                   , ligne, true, numLigne);
                                            erreur = true;
                                        }
                                    }

                                    // A date after a known exit date is blocking (C_05), and an
                                    // unfinished stay (MaxValue) is excluded.
                                    if (unCharge.Date > rpssTemp.DateSortieSejour && rpssTemp.DateSortieSejour != DateTime.MaxValue)
                                    {
                                        AjouterErreurDsControl(ref dsControle1, debase + Controle.C_05, Controle.DATE_SUP_SORTIE
                                                               , ligne, true, numLigne);
                                        erreur = true;
                                    }

                                    if (unCharge.Date < rpssTemp.DateEntreeSejour && (OrigineDate >= 2 && OrigineDate <= 9 || OrigineDate >= 12 && OrigineDate <= 15))
                                    {
                                        AjouterErreurDsControl(ref dsControle1, debase + Controle.C_06, Controle.DATE_INF_ENTREE + " (" + rpssTemp.DateEntreeSejour.ToShortDateString() + ") pour les natures de date de 2 à 9 et de 12 à 15"
                                                               , ligne, false, numLigne);  //WARNING
                                    }
                                }

                            }

                            #region controle nombre de jours couverts
                            // A non-numeric days value leaves nbjours at 0 after TryParse, so it
                            // falls into the zero-or-negative error below together with
                            // non-integer text.
                            int nbjours = -1;

                            if (arTemp[C_F3_NBJOURS] != string.Empty)
                            {
                                Int32.TryParse(arTemp[C_F3_NBJOURS], out nbjours);
                                // Any non-empty days value must be a positive integer, otherwise
                                // the line is blocking (C_14). An empty value is allowed here and
                                // handled by the nature rules next.
                                if (nbjours == 0 || nbjours < 0 || !controlInteger(arTemp[C_F3_NBJOURS]))
                                {
                                    AjouterErreurDsControl(ref dsControle1, debase + Controle.C_14, Controle.NB_JOUR_INT_ZERO_NEG
                                                           , ligne, true, numLigne);
                                    erreur = true;
                                }
                                else
                                {
                                    unCharge.NbJour = nbjours;
                                }
                            }

                            // Natures 2, 3, 12 and 13 expect a days count (warning C_11 when
                            // empty), while natures 1, 4, 5, 9, 11, 14 and 15 expect none (warning
                            // C_12 when present). Neither case blocks the line.
                            if (arTemp[C_F3_ORIGINEDATE] == "2" || arTemp[C_F3_ORIGINEDATE] == "3" || arTemp[C_F3_ORIGINEDATE] == "12" || arTemp[C_F3_ORIGINEDATE] == "13")
                            {
                                if (arTemp[C_F3_NBJOURS] == string.Empty)
                                {
                                    AjouterErreurDsControl(ref dsControle1, debase + Controle.C_11, string.Format(Controle.NB_JOURS_MANQ, "2, 3, 12 ou 13")
                                                           , ligne, false, numLigne);
                                }


                            }
                            else if (arTemp[C_F3_ORIGINEDATE] == "1" || arTemp[C_F3_ORIGINEDATE] == "4" || arTemp[C_F3_ORIGINEDATE] == "5" || arTemp[C_F3_ORIGINEDATE] == "9" || arTemp[C_F3_ORIGINEDATE] == "11" || arTemp[C_F3_ORIGINEDATE] == "14" || arTemp[C_F3_ORIGINEDATE] == "15")
                            {
                                if (arTemp[C_F3_NBJOURS] != string.Empty)
                                {
                                    AjouterErreurDsControl(ref dsControle1, debase + Controle.C_12, string.Format(Controle.NB_JOUR_PRESENT, "1, 4, 5, 9, 11, 14, ou 15"),
                                                           ligne, false, numLigne);
                                }
                            }
                            #endregion

                        }
                        //Initialisation des dictionnaires 
                        if (!erreur)
                        {
                            // Keys are the raw days text, so "5" and "05" are counted as separate
                            // rows in report R020. An empty value is grouped under "Non
                            // Renseigné".
                            if (!dicNbJoursCouv.ContainsKey(arTemp[C_F3_NBJOURS]))
                            {
                                if (arTemp[C_F3_NBJOURS] != string.Empty)
                                    dicNbJoursCouv.Add(arTemp[C_F3_NBJOURS], 0);
                                else if (!dicNbJoursCouv.ContainsKey("Non Renseigné"))
                                    dicNbJoursCouv.Add("Non Renseigné", 0);
                            }

                        }

                        // Only lines without a blocking error count toward totals and export. The
                        // type code is known to be a key here because it passed the
                        // TabCodeTypedepense check.
                        if (!erreur)
                        {
                            //TOTAL DES CHARGES
                            dicMntParTypeDepense[arTemp[C_F3_TYPEDEP]] += mntGbl;
                            // One count per kept line, which makes the counts across all keys add
                            // up to lstFichier3.Count used as the divisor in report R020.
                            if (arTemp[C_F3_NBJOURS] == string.Empty)
                                dicNbJoursCouv["Non Renseigné"]++;
                            else
                                dicNbJoursCouv[arTemp[C_F3_NBJOURS]]++;

                            // The charge is added to the export sums as soon as it is kept, before
                            // knowing whether the whole file will be accepted.
                            lstFichier3.Add(unCharge);
                            GenererExportFichier3(unCharge);
                        }
                    }
                    // Once any line has a blocking error the flag stays true for the rest of the
                    // file. Later lines are still checked so that every error gets reported.
                    annulation = (annulation) ? true : erreur;
                }

                // Everything below, the database insert, the export file and both reports, happens
                // only when no line raised a blocking error.
                if (!annulation)
                {
                    // Si aucune erreur, enregistrer les charge en base
                    EnregistrerListe(lstFichier3);

                    // Written with the system default ANSI encoding and overwriting any existing
                    // file.
                    StreamWriter ecriture =
                                new StreamWriter(exportDirCharge3 + @"\ExportFichier3.txt", false, System.Text.Encoding.Default);
                    foreach (var ligneexport in _exportFichier3.Keys)
                    {
                        // One line per export category: the label, a fixed middle field, then the
                        // summed amount formatted with two decimals and no thousands grouping. For
                        // example 1234.5 is written as 1234.50, with the decimal separator of the
                        // current culture.
                        ecriture.WriteLine(ligneexport + ";93531012;" + _exportFichier3[ligneexport].ToString("##0.00"));
                    }
                    ecriture.Close();



                    // Calcul des rapports (Spécifique au fichier)

                    Rapport rapport1 = new Rapport();
                    // R004 lists every accepted type with its label and total rounded to two
                    // decimals, including types whose total is 0.
                    rapport1.NumRapport = "R004";
                    rapport1.Description = "Montant total par type de dépense";
                    var tabTemp = new DataTable();

                    // Construction de la structure du tableau de données (Spécifique au fichier)
                    tabTemp.Columns.Add("Type de dépense");
                    tabTemp.Columns.Add("Montant");

                    // Ajout des données (Spécifique au fichier)

                    foreach (string codetypedepense in dicMntParTypeDepense.Keys)
                    {
                        tabTemp.Rows.Add(dicCodesTypeDep[codetypedepense], Math.Round(dicMntParTypeDepense[codetypedepense], 2));
                    }
                    rapport1.DonneesRapport = tabTemp;
                    AjouterRapportDsControl(ref dsControle1, rapport1);


                    Rapport rapport2 = new Rapport();
                    // R020 gives, for each days value, the share of kept lines in percent. For
                    // example, 3 of 8 lines gives 3/8*100 = 37.5. If no line was kept the
                    // dictionary is empty, so the division never runs with a zero count.
                    rapport2.NumRapport = "R020";
                    rapport2.Description = "% de lignes selon le nombre de jours couverts";
                    var tabTemp2 = new DataTable();

                    // Construction de la structure du tableau de données (Spécifique au fichier)
                    tabTemp2.Columns.Add("Nombre de jours couverts");
                    tabTemp2.Columns.Add("% de lignes");

                    // Ajout des données (Spécifique au fichier)

                    foreach (string nbJourVerif in dicNbJoursCouv.Keys)
                    {
                        tabTemp2.Rows.Add(nbJourVerif, Math.Round((dicNbJoursCouv[nbJourVerif] / lstFichier3.Count) * 100, 2));
                    }
                    rapport2.DonneesRapport = tabTemp2;
                    AjouterRapportDsControl(ref dsControle1, rapport2);
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A user-cancelled import is not rethrown: the method still returns the control
                // data, marked as cancelled.
                annulation = true;
            }
            catch (Exception ex)
            {
                annulation = true;
                // Other failures also mark the import cancelled so the finally block records it,
                // then propagate wrapped with the method name.
                throw new AramisException(ex, "ControleFichierCharge3");
            }
            finally
            {
                // Runs on success, cancellation and failure alike, saving the errors, the
                // cancellation flag and the number of lines read under the control file name.
                EnregistrerDsControl(dsControle1, annulation, numLigne, nomFichierControle);
                // Fermeture du StreamReader 
                if (monStreamReader != null)
                    monStreamReader.Close();
                // Runs after the control data is saved and the reader closed, whatever the
                // outcome.
                ValiderImportFichiersEntree();
            }

            // Supprimer les libellés d'erreur personnalisés
            SupprimerLibelleErreurPerso(ref dsControle1);

            // Reached only when no exception escaped, after custom error labels have been stripped
            // from the result.
            return dsControle1;
        }




        #region Export Fichier 3

        /// <summary>
        /// Sums of kept amounts per export label, filled by GenererExportFichier3 and written out
        /// after a successful import. It belongs to the instance, so it is kept across calls on the
        /// same object.
        /// </summary>
        Dictionary<string, decimal> _exportFichier3 = new Dictionary<string, decimal>();
        /// <summary>
        /// Adds the charge's amount to the sum for its short export label. Charges dated outside
        /// the establishment year, including those with no date, or with a type not in the map, are
        /// ignored. Types 11 and 21 share the label "SP T", so their amounts end up in one sum.
        /// </summary>
        public void GenererExportFichier3(Fichier3 charge)
        {
            try
            {
                Dictionary<string, string> dicCodesTypeDep = new Dictionary<string, string>();
                dicCodesTypeDep.Add("10", "SP FES");
                dicCodesTypeDep.Add("11", "SP T");
                dicCodesTypeDep.Add("12", "SP");
                dicCodesTypeDep.Add("13", "SP ATU");
                dicCodesTypeDep.Add("14", "PSL");
                dicCodesTypeDep.Add("15", "CMT");
                dicCodesTypeDep.Add("16", "CM");
                dicCodesTypeDep.Add("17", "STML");
                dicCodesTypeDep.Add("18", "STMI");
                dicCodesTypeDep.Add("19", "STMA");
                dicCodesTypeDep.Add("20", "TRANS");
                dicCodesTypeDep.Add("21", "SP T");


                if (charge.Date >= _dateMinAnnee && charge.Date <= _dateMaxAnnee && dicCodesTypeDep.ContainsKey(charge.Typedepense.ToString()))
                {

                    // The first charge of a label creates its entry and later ones add to it.
                    if (_exportFichier3.ContainsKey(dicCodesTypeDep[charge.Typedepense.ToString()].ToString()))
                    {
                        _exportFichier3[dicCodesTypeDep[charge.Typedepense.ToString()].ToString()] += charge.Montant;
                    }
                    else
                        _exportFichier3.Add(dicCodesTypeDep[charge.Typedepense.ToString()].ToString(), charge.Montant);


                }


            }
            catch (Exception ex)
            {
                // Any failure is rethrown wrapped, which aborts the import through the generic
                // catch of ControleFichierCharge3.
                throw new AramisException(ex, "GenererExportFichier3");
            }
        }

        #endregion

        #region "Ajout des donnees dans la base"
        /// <summary>
        /// Recreates CHARGE3 (dropping anything in it) and inserts every charge of lst in one
        /// Insertion call. If that call reports failure it raises an exception carrying the SQL
        /// text, wrapped in AramisException.
        /// </summary>
        public void EnregistrerListe(List<Fichier3> lst)
        {
            try
            {
                CreationTable();
                List<Format> lstformat = new List<Format>();
                Format format;
                foreach (Fichier3 unCharge in lst)
                {
                    format = new Format();

                    // Each field name matches a parameter of the INSERT below by its @-prefixed
                    // name. The order of Add calls differs from the column order in the SQL.
                    format.ChampFormat.Add(new ChampFormat("IdentSej", 0, 0, DbType.String, unCharge.IdentSejour));
                    format.ChampFormat.Add(new ChampFormat("TypeDepense", 1, 0, DbType.Int32, unCharge.Typedepense));
                    format.ChampFormat.Add(new ChampFormat("Montant", 2, 0, DbType.Decimal, unCharge.Montant));
                    format.ChampFormat.Add(new ChampFormat("Date", 3, 0, DbType.DateTime, unCharge.Date));
                    format.ChampFormat.Add(new ChampFormat("NatureDate", 4, 0, DbType.Int32, unCharge.NatureDate));
                    format.ChampFormat.Add(new ChampFormat("NBJour", 5, 0, DbType.Int32, unCharge.NbJour));
                    format.ChampFormat.Add(new ChampFormat("CodeUCD", 6, 0, DbType.String, unCharge.CodeUCD));
                    format.ChampFormat.Add(new ChampFormat("NumSequentiel", 0, 0, DbType.String, unCharge.NumSequentiel));
                    format.ChampFormat.Add(new ChampFormat("NumSequence", 0, 0, DbType.String, unCharge.NumSequence));

                    lstformat.Add(format);
                }

                // Montant is sent as a decimal but stored in a REAL column, and NbJour and
                // NumSequence keep their defaults when the line left them unset.
                if (!(Etat.BaseEtab.Insertion("INSERT into CHARGE3 (IdentSej, TypeDepense, Date, NatureDate, Montant, NBJour, CodeUCD, NumSequentiel, NumSequence) values (@IdentSej, @TypeDepense,  @Date, @NatureDate, @Montant, @NBJour, @CodeUCD, @NumSequentiel, @NumSequence);", lstformat)))
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE
                        , "INSERT into CHARGE3 (IdentSej, TypeDepense, Date, NatureDate, Montant, NBJour, CodeUCD, NumSequentiel, NumSequence) values (@IdentSej, @TypeDepense,  @Date, @NatureDate, @Montant, @NBJour, @CodeUCD, @NumSequentiel, @NumSequence);"));

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerListeChargeMatMed");
            }
        }

        #endregion

        #region Récupération Bdd

        /// <summary>
        /// Returns every stored charge, or an empty list when CHARGE3 does not exist, for example
        /// before any successful import.
        /// </summary>
        public List<Fichier3> RecupererFichierCharge3()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist("CHARGE3"))
                    return TransformationEnListObjet(Etat.BaseEtab.Selection("select Id, IdentSej, TypeDepense, Date, NatureDate, Montant, NBJour, CodeUCD, NumSequentiel, NumSequence from CHARGE3"));
                else
                    return new List<Fichier3>();
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererFichierCharge3");
            }
        }


        /// <summary>
        /// Maps each row by position, so the order of columns in the SELECT of
        /// RecupererFichierCharge3 must stay in step with indices 0 to 9 here. A failed conversion
        /// aborts the whole list.
        /// </summary>
        private List<Fichier3> TransformationEnListObjet(List<List<object>> list)
        {
            List<Fichier3> lstObjet = new List<Fichier3>();
            Fichier3 objet;
            try
            {
                foreach (List<object> temp in list)
                {
                    objet = new Fichier3();
                    objet.Id = Convert.ToInt32(temp[0]);
                    objet.IdentSejour = Convert.ToString(temp[1]);
                    objet.Typedepense = Convert.ToInt32(temp[2]);
                    objet.Date = Convert.ToDateTime(temp[3]);
                    objet.NatureDate = Convert.ToInt32(temp[4]);
                    objet.Montant = Convert.ToDecimal(temp[5]);
                    objet.NbJour = Convert.ToInt32(temp[6]);
                    objet.CodeUCD = Convert.ToString(temp[7]);
                    objet.NumSequentiel = Convert.ToString(temp[8]);
                    objet.NumSequence = Convert.ToString(temp[9]);

                    lstObjet.Add(objet);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformationEnListObjet");
            }
            return lstObjet;
        }

        #endregion


        #region "Création table"
        /// <summary>
        /// Drops CHARGE3 when present, then creates it with an auto-increment id and an index on
        /// IdentSej. Either step failing raises an exception.
        /// </summary>
        private void CreationTable()
        {
            if (Etat.BaseEtab.VerificationTableExist("CHARGE3") && !Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, "CHARGE3")))
                throw new Exception("Problème suppression table CHARGE3");

            // Column widths match the checks above: IdentSej fits the 20-character padded
            // identifier and CodeUCD the 13-character code.
            if (!Etat.BaseEtab.CreationNouvelleTable("CREATE TABLE CHARGE3 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20), TypeDepense INTEGER, Date DateTime, NatureDate INTEGER, Montant REAL, NBJour INTEGER, CodeUCD varchar(13), NumSequentiel varchar(5), NumSequence varchar(4));" +
                  "CREATE INDEX IDX_CH3_IDENT_SEJ on CHARGE3 (IdentSej);"))
                throw new Exception("Problème création table CHARGE3");
        }
        #endregion
    }
}
