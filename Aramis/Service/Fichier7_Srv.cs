/*
 * Reads input file 7 line by line, where each line gives a stay number, a passage count and an LDP
 * nature separated by semicolons, and checks each line. Accepted lines become Fichier7 records
 * that are written to the LOGIST7 table, which is then queried for repeated stay and nature pairs.
 * Every problem is added to a dsControle result with an "F7-" prefixed code and a line number.
 * When the whole file is free of errors, a report with the total passage count is attached. Stays
 * are matched against records fetched through RPSSSrv.
 */
#region Imports

using System;
using System.Collections.Generic;
using Quatevia.ENCC.AramisBase.DOMAINE;
using System.Data;
using System.IO;
using Quatevia.ENCC.Aramis.DOMAINE;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.Data.OleDb;

#endregion

// **************
// * FICHIER 7 *
// **************

namespace Quatevia.ENCC.Aramis.Service
{
    public class Fichier7_Srv : FicEntreeBase_Srv
    {
        #region // ATTRIBUTS PRIVEE //

        #endregion

        #region // ATTRIBUTS PUBLIC //

        /// <summary>
        /// Used both in the error file name and in the "F7-" prefix of every error code this class
        /// emits.
        /// </summary>
        public const int ID_FIC = 7;

        #endregion

        #region // METHODES FICHIER 7 //

        public dsControle ControleFichierLogist7(string nomfichier)
        {
            // For example, with ID_FIC 7 the error file is NOM_FIC_ERREUR followed by "7.csv",
            // placed in the files directory.
            string nomFicErreur = NOM_FIC_ERREUR + Fichier7_Srv.ID_FIC + ".csv";
            VerifierFichierOuvert(_nomRepFichiers + nomFicErreur);
            dsControle dataInfo = new dsControle();
            dataInfo.FichierEnControl = new FichierImport(Fichier7_Srv.ID_FIC, nomfichier);

            // Fichier d'entrée en Lecture
            StreamReader sr = null;
            RPSSSrv rpssSrv = new RPSSSrv();

            // Variables
            int INT_CH_NUM_SEJ = 0;
            int INT_CH_NB_PASSAGE = 1;
            int INT_CH_NAT_LDP = 2;
            // Sum of passage counts over accepted lines only; long so large files cannot overflow
            // an int total.
            long totalPassageCompteur = 0;
            bool err = false;
            // Set once any line or the duplicate check fails, and never cleared; it decides
            // whether the report is produced and is passed to EnregistrerDsControl.
            bool erreurFichier = false;
            string Prefixeerreur = "F" + Fichier7_Srv.ID_FIC + "-";

            // Incremented for every line read, blank ones included, so the number attached to each
            // error matches the physical line in the file.
            int cptLigneErreur = 0;
            List<Fichier7> lstF7 = new List<Fichier7>();
            List<RPSS> lstRpss = new List<RPSS>();
            RPSS rpss = new RPSS();
            try
            {
                // Lecture du fichier
                sr = new StreamReader(nomfichier);
                string ligne = "";

                // Drops and recreates LOGIST7 before reading, so the table never mixes rows from
                // an earlier import.
                CreationTable();

                while ((ligne = sr.ReadLine()) != null)
                {
                    Fichier7 fichier7 = new Fichier7();
                    lstRpss = new List<RPSS>();
                    rpss = new RPSS();

                    err = false;
                    cptLigneErreur++;

                    // Lines that are empty after trimming are skipped entirely but still counted
                    // in cptLigneErreur.
                    ligne = ligne.Trim();

                    if (ligne != string.Empty)
                    {

                        // Contrôle qu’il existe bien des points-virgules de séparation dans la ligne
                        if (!controledelimiteur(ligne))
                        {
                            AjouterErreurDsControl(ref dataInfo, Prefixeerreur + "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, ligne, true, cptLigneErreur);
                            err = true;
                        }

                        // Contrôle qu‘il y ai bien un nombre de champ attendu dans la ligne
                        else if (!controleNombreChamp(ligne, 3))
                        {
                            AjouterErreurDsControl(ref dataInfo, Prefixeerreur + "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, ligne, true, cptLigneErreur);
                            err = true;
                        }

                        // The split runs even after a structural error; err then keeps the field
                        // indexing below from running on an array that may be too short.
                        string[] arrayLigne = ligne.Split(';');
                        Utils.TransformationParametre(ref arrayLigne, ref ligne);

                        // Stays 0 when the count field is missing or malformed, so the over-100
                        // check and the total are not affected.
                        int nbPassage = 0;

                        // C01 – Contrôle que les zones n’existent pas à 0
                        if (!err)
                        {
                            // Contrôle si le contenu du champ NumSej du séjour n’est pas nul
                            if (!controlChampNonNull(arrayLigne[INT_CH_NUM_SEJ]))
                            {
                                AjouterErreurDsControl(ref dataInfo, Prefixeerreur + "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, ligne, true, cptLigneErreur);
                                err = true;
                            }
                            // si le n°Sejour de la ligne n'a pas changé on ne fait pas d'appel base 
                            else if (lstRpss.Count <= 0 || (lstRpss.Count > 0 && lstRpss[0].NumsejourHAD != arrayLigne[INT_CH_NUM_SEJ]))
                            {
                                // First lookup uses the stay number exactly as written; only when
                                // nothing is found is a normalised form tried.
                                lstRpss = rpssSrv.ObtenirRpssParId(arrayLigne[INT_CH_NUM_SEJ]);
                                if (lstRpss.Count == 0)
                                {
                                    // The fallback uppercases and left-pads with zeros to the
                                    // width for the establishment status, e.g. "12a" becomes
                                    // "00000012A" for PSY (9 characters) or is padded to 20
                                    // characters otherwise; the padded form is what gets stored.
                                    if (Etat.EtabEnCours.Statut == Statut.PSY)
                                    {
                                        lstRpss = rpssSrv.ObtenirRpssParId(arrayLigne[INT_CH_NUM_SEJ].ToUpper().PadLeft(9, '0'));
                                    }
                                    else
                                    {
                                        lstRpss = rpssSrv.ObtenirRpssParId(arrayLigne[INT_CH_NUM_SEJ].ToUpper().PadLeft(20, '0'));
                                    }

                                    // Séjour présent en logist (RPS S)
                                    if (lstRpss.Count == 0)
                                    {
                                        AjouterErreurDsControl(ref dataInfo, Prefixeerreur + "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007, ligne, true, cptLigneErreur);
                                        err = true;
                                    }
                                    else
                                    {
                                        if (Etat.EtabEnCours.Statut == Statut.PSY)
                                        {
                                            fichier7.IdentSejour = arrayLigne[INT_CH_NUM_SEJ].ToUpper().PadLeft(9, '0');

                                        }
                                        else
                                        {
                                            fichier7.IdentSejour = arrayLigne[INT_CH_NUM_SEJ].ToUpper().PadLeft(20, '0');
                                        }
                                        fichier7.NumSequentiel = lstRpss[0].NumSequentielSejour;
                                    }
                                }
                                else
                                {
                                    // A direct match keeps the raw stay number, and the sequence
                                    // number comes from the first record returned.
                                    fichier7.IdentSejour = arrayLigne[INT_CH_NUM_SEJ];
                                    fichier7.NumSequentiel = lstRpss[0].NumSequentielSejour;
                                }
                            }

                            // Contrôle si le contenu du champ Nombre de passage n’est pas nul
                            if (arrayLigne[INT_CH_NB_PASSAGE] == string.Empty)
                            {
                                AjouterErreurDsControl(ref dataInfo, Prefixeerreur + "C01", Controle.NB_PASSAGE_MANQ, ligne, true, cptLigneErreur);
                                err = true;
                            }
                            // C02 – Contrôle le format du nombre de passage
                            else if (!controlInteger(arrayLigne[INT_CH_NB_PASSAGE]))
                            {
                                AjouterErreurDsControl(ref dataInfo, Prefixeerreur + "C02", Controle.NB_PASS_FORMAT, ligne, true, cptLigneErreur);
                                err = true;
                            }
                            else
                            {
                                // C06 – Contrôle le nombre de passage à 0
                                nbPassage = Convert.ToInt32(arrayLigne[INT_CH_NB_PASSAGE]);
                                // Zero or a negative count is rejected under the same C02 code as
                                // a badly formatted number.
                                if (nbPassage < 0 || nbPassage == 0)
                                {
                                    AjouterErreurDsControl(ref dataInfo, Prefixeerreur + "C02", Controle.NB_PASS_FORMAT, ligne, true, cptLigneErreur);
                                    err = true;
                                }

                                fichier7.NbPassage = nbPassage;

                            }

                            // C05 - Controle que le nombre de passage n'est pas > 100
                            if (nbPassage > 100)
                            {
                                AjouterErreurDsControl(ref dataInfo, Prefixeerreur + "C05", Controle.NB_PASS_SUP_100, ligne, false, cptLigneErreur);

                            }

                            // C03 – Contrôle la validité de la nature de la LDP
                            if (arrayLigne[INT_CH_NAT_LDP] != "1" && arrayLigne[INT_CH_NAT_LDP] != "2")
                            {
                                AjouterErreurDsControl(ref dataInfo, Prefixeerreur + "C03", Controle.NATURE_LDP_INVALIDE, ligne, true, cptLigneErreur);
                                err = true;
                            }
                            else
                            {
                                fichier7.NatureLDP = Convert.ToInt32(arrayLigne[INT_CH_NAT_LDP]);
                            }
                        }

                        // A line is stored only if every check passed; its passages are counted
                        // only then.
                        if (!err)
                        {
                            totalPassageCompteur += nbPassage;
                            lstF7.Add(fichier7);
                        }

                        erreurFichier = erreurFichier ? true : err;

                    }                 
                }


                // ENREGISTREMENT BASE
                EnregistrerListe(lstF7);
                // Duplicates are detected on the stored rows, after insertion, by grouping on stay
                // and nature.
                List<Fichier7> lstDoublons = RecupererLogist7DoublonsSejourNature();
                int cpt = 0;
                foreach (Fichier7 fic in lstDoublons)
                {
                    // Duplicate errors get negative numbers -1, -2, ... so they cannot be confused
                    // with real file line numbers.
                    cpt--;
                    // One C04 error per repeated stay and nature pair, e.g. two lines for the same
                    // stay with nature 1 yield a single error.
                    AjouterErreurDsControl(ref dataInfo, Prefixeerreur + "C04", Controle.DOUBLONS_SEJOUR_NATURE_LDP, "Séjour : " + fic.IdentSejour, true, cpt);
                    erreurFichier = true;
                }

                //Vérifier s'il n'y a aucune erreur
                if (!erreurFichier)
                {
                    // Info passage pour chaque séjour
                    Rapport rapport = new Rapport();
                    rapport.NumRapport = "R018";
                    rapport.Description = "Nombre total de passage pour les séjours PMSI";
                    DataTable resultat = new DataTable();
                    resultat.Columns.Add("Séjour PMSI");
                    resultat.Columns.Add("Passages");
                    // The report holds a single row labelled "Tous" with the overall sum, not one
                    // row per stay.
                    resultat.Rows.Add(new object[] { "Tous" ,totalPassageCompteur });



                    rapport.DonneesRapport = resultat;
                    AjouterRapportDsControl(ref dataInfo, rapport);
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancelled import is not rethrown; the partial dsControle is still recorded and
                // returned with the file marked as erroneous.
                erreurFichier = true;
            }
            catch (Exception ex)
            {
                erreurFichier = true;
                throw new AramisException(ex, "ControleFichierLogist7");
            }
            finally
            {
                // Runs on success, cancellation and failure alike: the control result is recorded
                // first, then the reader is closed, then ValiderImportFichiersEntree is called.
                EnregistrerDsControl(dataInfo, erreurFichier, cptLigneErreur, nomFicErreur);

                if (sr != null)
                {
                    sr.Close();
                }
                ValiderImportFichiersEntree();
            }
            return dataInfo;
        }

        /// <summary>
        /// Builds one parameter set per record, in the column order of the INSERT, and inserts the
        /// whole list in one Insertion call; a false return becomes an exception wrapped in
        /// AramisException.
        /// </summary>
        public void EnregistrerListe(List<Fichier7> lst)
        {
            try
            {
                // Recreates LOGIST7 again, so after this call the table holds exactly the records
                // in lst.
                CreationTable();
                List<Format> lstInser = new List<Format>();
                foreach (Fichier7 fic in lst)
                {
                    Format format = new Format();
                    format.ChampFormat.Add(new ChampFormat("IdentSej", 0, 0, System.Data.DbType.String, fic.IdentSejour));
                    format.ChampFormat.Add(new ChampFormat("NbPassage", 2, 0, System.Data.DbType.Int32, fic.NbPassage));
                    format.ChampFormat.Add(new ChampFormat("NatureLDP", 3, 0, System.Data.DbType.Int32, fic.NatureLDP));
                    format.ChampFormat.Add(new ChampFormat("NumSequentiel", 0, 0, System.Data.DbType.String, fic.NumSequentiel));

                    lstInser.Add(format);

                }

                // Enregistrement sur disk
                if (!Etat.BaseEtab.Insertion("INSERT INTO LOGIST7 (IdentSej, NBPassage, NatureLDP, NumSequentiel) values (@IdentSej, @NBPassage, @NatureLDP, @NumSequentiel)", lstInser))
                {
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, "INSERT INTO LOGIST7 (IdentSej, NBPassage, NatureLDP, NumSequentiel) values (@IdentSej, @NBPassage, @NatureLDP, @NumSequentiel)"));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerListeChargeMatMed");
            }
        }


        /// <summary>
        /// Returns every LOGIST7 row as Fichier7 objects, or an empty list when the table does not
        /// exist.
        /// </summary>
        public List<Fichier7> RecupererFichierLogist7()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist("LOGIST7"))
                {
                    return TransformationEnListObjet(Etat.BaseEtab.Selection(@"SELECT id, IdentSej, NBPassage, NatureLDP, NumSequentiel from LOGIST7;"));
                }
                return new List<Fichier7>();
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererFichierLogist7");
            }
        }

        /// <summary>
        /// Groups LOGIST7 rows by stay and nature and returns one row for each group that holds
        /// more than one row; empty list when the table is absent.
        /// </summary>
        public List<Fichier7> RecupererLogist7DoublonsSejourNature()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist("LOGIST7"))
                {
                    return TransformationEnListObjet(Etat.BaseEtab.Selection(@"select id, IdentSej, NBPassage, NatureLDP, NumSequentiel from  (select  count(*) as COMPTE, id, IdentSej, NBPassage, NatureLDP, NumSequentiel from logist7  group by identsej, natureldp) where  COMPTE>1"));
                }
                return new List<Fichier7>();
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererFichierLogist7");
            }
        }


        /// <summary>
        /// Maps each selected row by position, so the SELECT column order id, IdentSej, NBPassage,
        /// NatureLDP, NumSequentiel must be kept; any conversion failure is wrapped in
        /// AramisException.
        /// </summary>
        private List<Fichier7> TransformationEnListObjet(List<List<object>> list)
        {
            List<Fichier7> loflogist7 = new List<Fichier7>();
            try
            {
                foreach (var oList in list)
                {
                    Fichier7 fichier7 = new Fichier7();
                    fichier7.Id = Convert.ToInt32(oList[0]);
                    fichier7.IdentSejour = Convert.ToString(oList[1]);
                    fichier7.NbPassage = Convert.ToInt32(oList[2]);
                    fichier7.NatureLDP = Convert.ToInt32(oList[3]);
                    fichier7.NumSequentiel = Convert.ToString(oList[4]);
                    loflogist7.Add(fichier7);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformationEnListObjet");
            }

            return loflogist7;
        }

        #region - Table Implémentation

        /// <summary>
        /// Drops LOGIST7 when it exists, failing if the drop fails, then creates it with an
        /// auto-increment id and an index on IdentSej; a failed creation throws.
        /// </summary>
        private void CreationTable()
        {
            if (Etat.BaseEtab.VerificationTableExist("LOGIST7") && (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, "LOGIST7"))))
            {
                throw new Exception("Problème suppression table LOGIST7");
            }
            if (!Etat.BaseEtab.CreationNouvelleTable("CREATE TABLE LOGIST7 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20), NBPassage INTEGER, NatureLDP INTEGER, NumSequentiel); CREATE INDEX IDX_LOG7_IDENT_SEJ on LOGIST7 (IdentSej);")) { throw new Exception("Problème création table LOGIST7"); }
        }

        #endregion

        #endregion

    }
}
