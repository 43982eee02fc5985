/*
 * Validates an input file of SAMT unit lines (stay identifier, SAMT code, number of units, date)
 * against the stays returned by RPSSSrv and the SAMT codes loaded by the base class, then stores
 * the accepted lines in the FICHIER8 table. ControleFichier8 reads the file line by line, adds
 * each error to a dsControle with an F8- prefixed code and a blocking flag, and sums units per
 * SAMT code. If no line was blocking, EnregistrerListe writes all kept lines and an R019 report of
 * units per SAMT is attached. CreationTable drops and recreates FICHIER8 on every call, so each
 * import replaces earlier rows; RecupererFichier8 reads them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quatevia.ENCC.Aramis.DOMAINE;
using System.IO;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.Data;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Inherits the year bounds, the SAMT code list and the error and report helpers from
    /// FicEntreeBase_Srv.
    /// </summary>
    public class Fichier8_Srv : FicEntreeBase_Srv
    {
        public const int ID_FIC = 8;

        private const string TABLE_FIC8 = "FICHIER8";
        /// <summary>
        /// Two statements: the table, then an index on IdentSej. The id column is generated by the
        /// database.
        /// </summary>
        private const string CREATE_TABLE_FICHIER8 = "CREATE TABLE FICHIER8 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20), SAMT Varchar(20), Nb_UO INTEGER, Date DateTime,  NumSequentiel varchar(5), NumSequence varchar(4)); CREATE INDEX IDX_FIC8_IDENT_SEJ on FICHIER8 (IdentSej);";
        private const string INSERT_FICHIER8 = "INSERT into FICHIER8 (IdentSej, SAMT, Nb_UO, Date, NumSequentiel, NumSequence) values (@IdentSej, @SAMT, @Nb_UO, @Date, @NumSequentiel, @NumSequence)";
        private const string SELECT_ALL_FICHIER8 = "SELECT id, IdentSej, SAMT, Nb_UO, Date, NumSequentiel, NumSequence from FICHIER8;";

        public dsControle ControleFichier8(string nomfichier)
        {
            // For example ErreurFichier8.csv. VerifierFichierOuvert throws an AramisInfoException
            // if that file exists but cannot be opened for writing, before any other work is done.
            string nomFicErreur = FicEntreeBase_Srv.NOM_FIC_ERREUR + ID_FIC + ".csv";

            VerifierFichierOuvert(_nomRepFichiers + nomFicErreur);

            dsControle dsControl = new dsControle();
            dsControl.FichierEnControl = new FichierImport(ID_FIC, nomfichier);

            StreamReader lecteur = null;
            
            //Issue 03522
            RPSSSrv service = new RPSSSrv();
            
            // Issue 03533
            int champSejour = 0;
            // Positions of the fields in a split line; nbChamps is the field count that
            // controleNombreChamp requires.
            int champSAMT = 1;
            int champNbUO = 2;
            int champdate = 3;
            int nbChamps = 4;

            // Running total of units per SAMT code over accepted lines only, used for the R019
            // report.
            Dictionary<string, long> dicCodeSAMTNbUO = new Dictionary<string, long>();

            bool bBloquant = false;
            // bBloquant is reset for each line; bEchec stays true once any line is blocking and
            // decides whether anything is saved.
            bool bEchec = false;
            // Every error code this file reports is prefixed with F8-.
            string prefixe = "F" + ID_FIC + "-";
            int numeroligne = 0;
            
            //Stockage des codes SA du fichier
            ArrayList listeCodeSAFichier = new ArrayList();

            List<Fichier8> listeFichier8 = new List<Fichier8>();
            List<RPSS> listeRPSS = new List<RPSS>();
            RPSS lRPSS = new RPSS();

            try
            {
                lecteur = new StreamReader(nomfichier);
                // Drops and recreates FICHIER8 before reading, so the previous content is cleared
                // even if this import later fails.
                CreationTable();

                string ligne = null;
                while ((ligne = lecteur.ReadLine()) != null)
                {
                    //Bug 02584
                    Fichier8 fichier8 = new Fichier8();
                    // Reset for every line so that no stay or sequence carries over from the
                    // previous line.
                    listeRPSS = new List<RPSS>();
                    lRPSS = new RPSS();
                    
                    bBloquant = false;
                    numeroligne++;

                    // Issue 02508
                    // Issue 03547
                    ligne = ligne.Trim();
                    // Blank lines are counted in numeroligne but are not checked.
                    if (!string.IsNullOrEmpty(ligne))
                    {
                        fichier8.Date = DateTime.MinValue;
                        // insertion issue 02296
                        if (!controledelimiteur(ligne))
                        {
                            // A line without the expected delimiter is blocking (CG001), and the
                            // field-count check is then skipped.
                            AjouterErreurDsControl(ref dsControl, prefixe + "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, ligne, true, numeroligne);
                            bBloquant = true;
                        }
                        else if (!controleNombreChamp(ligne, nbChamps))
                        {
                            // A line with a field count other than nbChamps is blocking (CG002).
                            AjouterErreurDsControl(ref dsControl, prefixe + "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, ligne, true, numeroligne);
                            bBloquant = true;
                        }

                        // The split still runs on a line already flagged as blocking; its fields
                        // are then ignored by the !bBloquant test.
                        string[] tablo = ligne.Split(';');
                        // Both the fields and the line text are passed by ref and may be rewritten
                        // before the checks and error messages use them.
                        Utils.TransformationParametre(ref tablo, ref ligne);

                        if (!bBloquant)
                        {
                            // Issue 03250
                            // On regarde si le champs est nul ou non

                            if (!controlChampNonNull(tablo[champSejour]))
                            {
                                // An empty stay identifier is blocking (CG006), and no stay lookup
                                // is made.
                                AjouterErreurDsControl(ref dsControl, prefixe + "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, ligne, true, numeroligne);
                                bBloquant = true;
                            }
                            else if ((listeRPSS.Count <= 0) || (listeRPSS.Count > 0 && listeRPSS[0].NumsejourHAD != tablo[champSejour]))
                            {
                                // The stay rows are first looked up with the identifier as given.
                                listeRPSS = service.ObtenirRpssParId(tablo[champSejour]);
                                if (listeRPSS.Count == 0)
                                {
                                    //Complémentation de l'idenrifiant
                                    if (Etat.EtabEnCours.Statut == Statut.PSPH)
                                    {
                                        // When nothing is found, the identifier is upper-cased and
                                        // left-padded with zeros to 9 characters for PSPH
                                        // establishments and to 20 otherwise; under PSPH, 12345
                                        // becomes 000012345.
                                        listeRPSS = service.ObtenirRpssParId(tablo[champSejour].ToUpper().PadLeft(9, '0'));
                                    }
                                    else
                                    {
                                        listeRPSS = service.ObtenirRpssParId(tablo[champSejour].ToUpper().PadLeft(20, '0'));
                                    }

                                    if (listeRPSS.Count == 0)
                                    {
                                        // No stay found in either form is blocking (CG007).
                                        AjouterErreurDsControl(ref dsControl, prefixe + "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007, ligne, true, numeroligne);
                                        bBloquant = true;
                                    }
                                    else
                                    {
                                        // En PSPH et PMPP le numéroséquentiel du fichier peut être vide, il faut le remplir automatiquement
                                        if (Etat.EtabEnCours.Statut == Statut.PSPH)
                                        {
                                            // The padded form is stored so that it matches the
                                            // stay rows that were found.
                                            fichier8.IdentSejour = tablo[champSejour].ToUpper().PadLeft(9, '0');
                                        }
                                        else
                                        {
                                            fichier8.IdentSejour = tablo[champSejour].ToUpper().PadLeft(20, '0');
                                        }

                                        // En PSPH, le numéro séquentiel est vide, il récupère le n°séquentiel du RPSS
                                        fichier8.NumSequentiel = listeRPSS[0].NumSequentielSejour;

                                    }
                                }
                                else
                                {
                                    fichier8.IdentSejour = tablo[champSejour];
                                    // In both branches the sequential number comes from the first
                                    // stay row returned.
                                    fichier8.NumSequentiel = listeRPSS[0].NumSequentielSejour; 
                                }

                            }

                            // The date checks need a stay row; when none was found the date is not
                            // read, and the unit and SAMT checks below still run.
                            if (listeRPSS.Count > 0)
                            {
                                if (tablo[champdate] == string.Empty)
                                {
                                    // A missing date (C04) or an invalid date (CG003) is not
                                    // blocking, so the line can still be saved with Date left at
                                    // DateTime.MinValue.
                                    AjouterErreurDsControl(ref dsControl, prefixe + "C04", string.Format(Controle.DATE_MANQ, ""), ligne, false, numeroligne);
                                }
                                else if (!controlDate(tablo[champdate]))
                                {
                                    AjouterErreurDsControl(ref dsControl, prefixe + "CG003", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG003, ligne, false, numeroligne);
                                }
                                else
                                {
                                    // issue 03312, concaténate correctement la date
                                    fichier8.Date = DateTime.Parse(tablo[champdate].Substring(0, 2) + "/" + tablo[champdate].Substring(2, 2) + "/" + tablo[champdate].Substring(4, 4));
                                    // The date field was split as its first two, next two and last
                                    // four characters joined with slashes, then parsed. The first
                                    // stay row is the default if no sequence period contains the
                                    // date; NumSequence then stays unset.
                                    lRPSS = listeRPSS[0];
                                    //Bug 02584 on récupère le séquentiel par rapport au séjour qui contient la date                                        
                                    foreach (RPSS rp in listeRPSS)
                                    {
                                        // si la date d'hospitalisation est superieur a la date d'entree de sequence
                                        if (fichier8.Date >= rp.DateEntreeSequence)
                                        {
                                            // si la date de sortie de sequence est vide ou la date d'hospitalisation lui est inférieure
                                            if (rp.DateSortieSequence == default(DateTime) || fichier8.Date <= rp.DateSortieSequence)
                                            {
                                                //on sort du sejour
                                                lRPSS = rp;
                                                //>issue 03584
                                                fichier8.NumSequence = lRPSS.NumSequence;
                                                // The first row whose sequence period contains the
                                                // date is kept; an exit date equal to
                                                // default(DateTime) is treated as an open sequence.
                                                break;
                                            }
                                        }
                                    }

                                    if (fichier8.Date != DateTime.MinValue)
                                    {
                                        // A date before the stay's entry date is a non-blocking
                                        // C05 error that shows the entry date.
                                        if (fichier8.Date < lRPSS.DateEntreeSejour)
                                        {
                                            AjouterErreurDsControl(ref dsControl, prefixe + "C05", Controle.DATE_INF_ENTREE + " (" + lRPSS.DateEntreeSejour.ToShortDateString() + ")", ligne, false, numeroligne);
                                        }

                                        // DateSortieSejour equal to DateTime.MaxValue marks a stay
                                        // with no exit, so the after-exit check (C06) is skipped
                                        // for such a stay.
                                        if (fichier8.Date > lRPSS.DateSortieSejour && lRPSS.DateSortieSejour != DateTime.MaxValue)
                                        {
                                            AjouterErreurDsControl(ref dsControl, prefixe + "C06", Controle.DATE_SUP_SORTIE + " (" + lRPSS.DateSortieSejour.ToShortDateString() + ")", ligne, false, numeroligne);
                                        }

                                        //Issue 02249 : période avec bornes -> 12 : date de passage < 01/01/N
                                        // si le séjour est terminé et que la date est inférieure à la date min de l'année en cours
                                        if (lRPSS.DateSortieSejour != DateTime.MaxValue)
                                        {
                                            // For an ended stay, a date before the first day of
                                            // _annee is a non-blocking C08 error.
                                            if (fichier8.Date < _dateMinAnnee)
                                            {
                                                AjouterErreurDsControl(ref dsControl, prefixe + "C08", string.Format(Controle.SEJ_TER_DATE_INF_MIN, "de passage") + _annee, ligne, false, numeroligne);
                                            }
                                        }

                                        // Issue 02253 : date passage > 31/12/N (BLOQUANT)
                                        // si le séjour n'est pas terminé et que la date est supérieure à la date max de l'année en cours
                                        if (lRPSS.DateSortieSejour == DateTime.MaxValue)
                                        {
                                            // Only for a stay with no exit, a date after the end
                                            // of _annee is blocking (C09).
                                            if (fichier8.Date > _dateMaxAnnee)
                                            {
                                                //Issue 02509: 
                                                AjouterErreurDsControl(ref dsControl, prefixe + "C09", string.Format(Controle.SEJ_NON_TER_DATE_SUP_MAXI, "de passage") + _annee , ligne, true, numeroligne);
                                                bBloquant = true;
                                            }
                                        }

                                        // Issue 02253 : période avec bornes ->
                                        // si le séjour est terminé et que la date est supérieure à la date max de l'année en cours
                                        if (lRPSS.DateSortieSejour != DateTime.MaxValue)
                                        {
                                            // For an ended stay the same case is only a warning
                                            // (C10).
                                            if (fichier8.Date > _dateMaxAnnee)
                                            {
                                                AjouterErreurDsControl(ref dsControl, prefixe + "C10", string.Format(Controle.SEJ_TER_DATE_SUP_MAX, "de passage") + _annee, ligne, false, numeroligne);
                                            }
                                        }
                                    }
                                }
                            }

                            long nb_UO = 0;
                            // An empty count raises C07 and then also fails the parse below, so
                            // C01 is reported as well.
                            if (tablo[champNbUO] == string.Empty)
                            {
                                AjouterErreurDsControl(ref dsControl, prefixe + "C07", Controle.NB_UO_MANQUANT, ligne, true, numeroligne);
                                bBloquant = true;
                            }

                            // Zero, negative or non-numeric counts are blocking: 0 or -3 give C01,
                            // while 5 is stored.
                            if (!long.TryParse(tablo[champNbUO], out nb_UO) || nb_UO <= 0)
                            {
                                AjouterErreurDsControl(ref dsControl, prefixe + "C01", Controle.NB_UO_ZERO_NEG, ligne, true, numeroligne);
                                bBloquant = true;
                            }
                            else
                            {
                                fichier8.Nb_UO = nb_UO;
                            }

                            // Issue 02508                           
                            // Issue 02512
                            string sa = tablo[champSAMT];

                            // A SAMT code with a bad format is blocking (CG005) and is not
                            // recorded.
                            if (!controlFormatSa(sa))
                            {
                                AjouterErreurDsControl(ref dsControl, prefixe + "CG005", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG005, ligne, true, numeroligne);
                                bBloquant = true;
                            }
                            else
                            {
                                // Each well-formed code seen in the file is recorded once, for the
                                // missing-SAMT pass after the loop.
                                if (!listeCodeSAFichier.Contains(sa))
                                {
                                    listeCodeSAFichier.Add(sa);
                                }
                                fichier8.CodeSAMT = sa;
                            }
                            
                            // Issue 03250
                            // On regarde à postériori si le code SA du fichier contient des codes SA n'est pas bloquant
                            // Issue 03495 on remplace le test sur le contenu par un test sur le type de SA qui doit être à SA_COMPTAGE_MT
                            // Issue 03249 Arcanh ne contient pas les SATEST (pour tous les filtrer), il faut donc que SAMT soit en base et non SAMT fonctionnel disponible pour le fichier
                            
                            if (!Fichier8_Srv._codesSAMT.Contains(sa))
                            {
                                AjouterErreurDsControl(ref dsControl, prefixe + "C02", Controle.SAMT_NON_DECLARE, ligne, true, numeroligne);
                                bBloquant = true;
                            }

                            //Enregistrement des fichiers
                            if (!bBloquant)
                            {
                                // Two accepted lines for the same SAMT with 3 and 4 units give a
                                // total of 7.
                                listeFichier8.Add(fichier8);
                                if (dicCodeSAMTNbUO.ContainsKey(fichier8.CodeSAMT))
                                {
                                    dicCodeSAMTNbUO[fichier8.CodeSAMT] = dicCodeSAMTNbUO[fichier8.CodeSAMT] + fichier8.Nb_UO;
                                }
                                else
                                {
                                    dicCodeSAMTNbUO.Add(fichier8.CodeSAMT, fichier8.Nb_UO);
                                }
                            }
                        }//fin si (!bBloquant)

                        // One blocking line is enough to fail the whole import.
                        bEchec = bEchec || bBloquant;
                    }
                }//fin des lignes fichier

                //Issue 02512
                // Issue 03495 on remplace le test sur le contenu par un test sur le type de SA
                int numeroLigneManquant = 0;
                // Each reference SAMT code that does not appear in the file gets a non-blocking
                // C03 error carrying the code itself.
                foreach (string cs in Fichier8_Srv._codesSAMT)
                {
                    bool trouver = false;
                    if (listeCodeSAFichier.Contains(cs))
                    {
                        trouver = true;
                    }

                    if (!trouver)
                    {
                        // The negative line numbers -1, -2 and so on cannot clash with real file
                        // line numbers, which start at 1.
                        numeroLigneManquant = numeroLigneManquant - 1;
                        AjouterErreurDsControl(ref dsControl, prefixe + "C03", Controle.SAMT_NON_PRESENTE, cs, false, numeroLigneManquant);
                    }
                }

                // If any line was blocking, nothing is saved and no report is built.
                if (!bEchec)
                {
                    // EnregistrerListe recreates the table again before inserting.
                    EnregistrerListe(listeFichier8);

                    Rapport rapport = new Rapport();
                    rapport.NumRapport = "R019";
                    rapport.Description = "Nombre d'UO par SAMT";

                    DataTable dtFichier = new DataTable();
                    dtFichier.Columns.Add("Nombre total d'UO");
                    dtFichier.Columns.Add("SAMT");

                    foreach (string cle in dicCodeSAMTNbUO.Keys)
                    {
                        // Row values follow the column order: the total first, then the SAMT code.
                        dtFichier.Rows.Add(dicCodeSAMTNbUO[cle], cle);
                    }
                    rapport.DonneesRapport = dtFichier;
                    AjouterRapportDsControl(ref dsControl, rapport);
                }

            }
            catch (ControlerSrv.AnnulationImportException)
            {
                //L'annulation de l'import est fait automatiquement
                bEchec = true;
            }

            catch (Exception ex)
            {
                // Other errors set the failure flag and are rewrapped; the finally block runs
                // before the exception leaves the method.
                bEchec = true;
                throw new AramisException(ex, "ControleFichier8");
            }

            finally
            {

                // Runs on success, failure and cancellation: the control results are passed to
                // EnregistrerDsControl with the failure flag, the line count and the error file
                // name.
                EnregistrerDsControl(dsControl, bEchec, numeroligne, nomFicErreur);
                if (lecteur != null)
                {
                    lecteur.Close();
                }
                // Re-checks the import step and refreshes the menu even when this file failed.
                ValiderImportFichiersEntree();
            }

            // Removes dates in parentheses from the summary labels; this step only runs when the
            // method returns normally.
            SupprimerLibelleErreurPerso(ref dsControl);

            return dsControl;
        }

        public void EnregistrerListe(List<Fichier8> lst)
        {
            try
            {
                // Drops and recreates the table, so the list replaces any rows already stored.
                CreationTable();
                List<Format> listeFormat = new List<Format>();
                foreach (Fichier8 fichier8 in lst)
                {
                    Format format = new Format();
                    format.ChampFormat.Add(new ChampFormat("IdentSej", 0, 0, DbType.String, fichier8.IdentSejour, null));
                    format.ChampFormat.Add(new ChampFormat("SAMT", 3, 0, DbType.String, fichier8.CodeSAMT, null));
                    format.ChampFormat.Add(new ChampFormat("Nb_UO", 4, 0, DbType.Int64, fichier8.Nb_UO, null));
                    format.ChampFormat.Add(new ChampFormat("Date", 2, 0, DbType.DateTime, fichier8.Date, null));
                    // Issue 03511
                    format.ChampFormat.Add(new ChampFormat("NumSequentiel", 0, 0, DbType.String, fichier8.NumSequentiel, null));
                    format.ChampFormat.Add(new ChampFormat("NumSequence", 0, 0, DbType.String, fichier8.NumSequence, null));
                    listeFormat.Add(format);
                }
                // All rows are sent in one Insertion call; a false result becomes an exception
                // naming the query.
                if (!Etat.BaseEtab.Insertion(INSERT_FICHIER8, listeFormat))
                {
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, INSERT_FICHIER8));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "Fichier8.EnregistrerListe");
            }
        }

        public List<Fichier8> RecupererFichier8()
        {
            try
            {
                // Reading does not create the table: when it is absent an empty list is returned.
                if (Etat.BaseEtab.VerificationTableExist(TABLE_FIC8))
                {
                    return TransformationEnListObjet(Etat.BaseEtab.Selection(SELECT_ALL_FICHIER8));
                }
                else
                {
                    return new List<Fichier8>();
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererFichier8");
            }
        }

        private List<Fichier8> TransformationEnListObjet(List<List<object>> list)
        {
            List<Fichier8> retour = new List<Fichier8>();
            try
            {
                foreach (List<object> lobj in list)
                {
                    Fichier8 f8 = new Fichier8();
                    // The indexes follow the column order of SELECT_ALL_FICHIER8.
                    f8.Id = Convert.ToInt32(lobj[0]);
                    f8.IdentSejour = Convert.ToString(lobj[1]);
                    f8.CodeSAMT = Convert.ToString(lobj[2]);
                    f8.Nb_UO = Convert.ToInt64(lobj[3]);
                    f8.Date = Convert.ToDateTime(lobj[4]);
                    f8.NumSequentiel = Convert.ToString(lobj[5]);
                    f8.NumSequence = Convert.ToString(lobj[6]);
                    retour.Add(f8);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformationEnListObjet");
            }

            return retour;
        }
		
		private void CreationTable()
		{
			// Suppression table
			if (Etat.BaseEtab.VerificationTableExist(TABLE_FIC8))
			{
			    // An existing table is dropped, so every call starts from an empty FICHIER8.
			    if (!Etat.BaseEtab.DropTable(string.Format(Quatevia.ENCC.AramisBase.SERVICE.Requete.DROP_TABLE, TABLE_FIC8)))
			    {
			        throw new Exception("Problème suppression table " + TABLE_FIC8);
			    }
			}

			// A failed create is turned into an exception that names the table.
			if (!Etat.BaseEtab.CreationNouvelleTable(CREATE_TABLE_FICHIER8))
			{
				throw new Exception("Problème création table " + TABLE_FIC8);
			}		
		}
    }
}
