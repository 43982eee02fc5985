/*
 * Validates the "4b" input file, where each line holds a stay identifier, a date, an SA code and
 * an amount, and stores the accepted lines in a FICHIER4B table. ControleFichier4b reads the file
 * line by line. It resolves each stay against RPSS records, also trying a zero-padded identifier,
 * and picks the RPSS sequence whose dates cover the line's date. It adds blocking errors or
 * warnings to a dsControle and totals passages and amounts per SA code. Only when no line has a
 * blocking error does it call EnregistrerListe to insert the lines and add two per-SA reports.
 * RecupererFichier4b and TransformationEnListObjet read the table back into Fichier4b objects, and
 * CreationTable drops and recreates it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.Common;
using System.IO;

namespace Quatevia.ENCC.Aramis.Service
{
    public class Fichier4bis_Srv : FicEntreeBase_Srv
    {
        /// <summary>
        /// Identifier passed to FichierImport for this file.
        /// </summary>
        public const int ID_FIC = 9;

        /// <summary>
        /// Controle du fichier 4b
        /// </summary>
        /// <param name="nomfichier">nom du fichier reçu</param>
        /// <returns></returns>
        public dsControle ControleFichier4b(string nomfichier)
        {
            String nomfichierErr = "ErreurFichier4b.csv";
            VerifierFichierOuvert(_nomRepFichiers + nomfichierErr);

            dsControle dscont = new dsControle();
            dscont.FichierEnControl = new FichierImport(ID_FIC, nomfichier);
            StreamReader readerFichier4b = null;
            RPSSSrv rpsssrv = new RPSSSrv();
            //Index des champs dans le tableau tabFichier4b
            int cST_IDENTIFIANT_SEJOUR = 0;
            int cST_DATE = 1;
            int cST_CODE_SAMT = 2;
            int cST_MONTANT = 3;

            // Keyed by the raw SA code from column 2. They feed the R006 amount report and the
            // R007 passage count report.
            Dictionary<String, decimal> dicSaMontantTot = new Dictionary<string,decimal>();
            Dictionary<String, decimal> dicSaNbPassages = new Dictionary<string, decimal>();
            Dictionary<String, decimal> dicSaNumLibSej = new Dictionary<string, decimal>();
            bool supprimerFichierValide = false;
            bool errGlobal = false;
            String codeErreur = "F4b-";
            int cptrLignefic = 0;
            ArrayList lstsamt = new ArrayList();
            List<Fichier4b> result = new List<Fichier4b>();
            List<RPSS> lstRpss = new List<RPSS>();
            RPSS rpss = new RPSS();

            try
            {
                readerFichier4b = new StreamReader(nomfichier);

                String ligne = null;

                // Recreates FICHIER4B before reading. When the file has errors, EnregistrerListe
                // is never called and the table stays empty.
                CreationTable();
                while ((ligne = readerFichier4b.ReadLine()) != null)//ReadLine : lit la ligne du fichier le point à la fin
                {
                    Fichier4b objf4b = new Fichier4b();
                    lstRpss = new List<RPSS>();
                    rpss = new RPSS();

                    errGlobal = false;
                    cptrLignefic++;
                    ligne = ligne.Trim();
                    if (String.IsNullOrEmpty(ligne))
                        continue;
                    objf4b.Date = DateTime.MinValue;//init d'une date pour controler dans chargement liste si date renseignée ou non
                    int TAILLE = 4;

                    // The field count check runs only when the delimiter check passes, so a line
                    // gets at most one of CG001 and CG002.
                    if (!controledelimiteur(ligne))//Controle du caractére de séparation
                    {
                        AjouterErreurDsControl(ref dscont, codeErreur + "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, ligne, true, cptrLignefic);
                        errGlobal = true;
                    }
                    else if (!controleNombreChamp(ligne, TAILLE))//Controle de la taille du tableau
                    {
                        AjouterErreurDsControl(ref dscont, codeErreur + "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, ligne, true, cptrLignefic);
                        errGlobal = true;
                    }
                    // The split runs even after a structural error, but the fields are read only
                    // inside the !errGlobal block.
                    String[] tabFichier4b = ligne.Split(';');
                    Utils.TransformationParametre(ref tabFichier4b, ref ligne);

                    decimal montant = 0;

                    if (!errGlobal)
                    {
                        if (!controlChampNonNull(tabFichier4b[cST_IDENTIFIANT_SEJOUR]))
                        {
                            AjouterErreurDsControl(ref dscont, codeErreur + "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, ligne, true, cptrLignefic);
                            errGlobal = true;
                        }
                        else
                        {
                            if (lstRpss.Count <= 0 || (lstRpss.Count > 0 && lstRpss[0].NumsejourHAD != tabFichier4b[cST_IDENTIFIANT_SEJOUR]))
                            {
                                // The identifier is tried as written first. If no RPSS matches, it
                                // is upper-cased and left-padded with zeros: "12345" becomes
                                // "000012345" for an Mco establishment, or 20 characters
                                // otherwise. The stored IdentSejour is the form that matched.
                                lstRpss = rpsssrv.ObtenirRpssParId(tabFichier4b[cST_IDENTIFIANT_SEJOUR]);
                                if (lstRpss.Count == 0)
                                {
                                    if (Etat.EtabEnCours.Statut == Statut.Mco)
                                    {
                                        lstRpss = rpsssrv.ObtenirRpssParId(tabFichier4b[cST_IDENTIFIANT_SEJOUR].ToUpper().PadLeft(9, '0'));
                                    }
                                    else
                                    {
                                        lstRpss = rpsssrv.ObtenirRpssParId(tabFichier4b[cST_IDENTIFIANT_SEJOUR].ToUpper().PadLeft(20, '0'));
                                    }

                                    if (lstRpss.Count == 0)
                                    {
                                        AjouterErreurDsControl(ref dscont, codeErreur + "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007, ligne, true, cptrLignefic);
                                        errGlobal = true;

                                    }
                                    else
                                    {

                                        if (Etat.EtabEnCours.Statut == Statut.Mco)
                                        {
                                            objf4b.IdentSejour = tabFichier4b[cST_IDENTIFIANT_SEJOUR].ToUpper().PadLeft(9, '0');
                                        }
                                        else
                                        {
                                            objf4b.IdentSejour = tabFichier4b[cST_IDENTIFIANT_SEJOUR].ToUpper().PadLeft(20, '0');
                                        }

                                        objf4b.NumSequentiel = lstRpss[0].NumSequentielSejour;
                                    }

                                }
                                else
                                {
                                    objf4b.IdentSejour = tabFichier4b[cST_IDENTIFIANT_SEJOUR];
                                    objf4b.NumSequentiel = lstRpss[0].NumSequentielSejour;
                                }
                            }
                        }
                        // Date checks need a resolved stay. A missing identifier leaves lstRpss
                        // empty, so this block is skipped.
                        if (lstRpss.Count > 0)
                        {
                            // A missing date is only a warning, and Date keeps DateTime.MinValue.
                            if (tabFichier4b[cST_DATE] == string.Empty)
                            {
                                AjouterErreurDsControl(ref dscont, codeErreur + "C01", string.Format(Controle.DATE_MANQ, " de passage"), ligne, false, cptrLignefic);
                            }
                            else if (!controlDate(tabFichier4b[cST_DATE]))
                            {
                                AjouterErreurDsControl(ref dscont, codeErreur + "CG003", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG003, ligne, true, cptrLignefic);
                                errGlobal = true;
                            }
                            else
                            {

                                // The date is expected as DDMMYYYY. For example, "15032023" is
                                // rebuilt as "15/03/2023" and given to DateTime.Parse, which reads
                                // it with the current culture.
                                objf4b.Date = DateTime.Parse(tabFichier4b[cST_DATE].Substring(0, 2) + "/" + tabFichier4b[cST_DATE].Substring(2, 2) + "/" + tabFichier4b[cST_DATE].Substring(4, 4));
                                rpss = lstRpss[0];

                                // Takes the first sequence whose entry date is at or before the
                                // line's date and whose exit date is at or after it. A MinValue
                                // exit date counts as open. If none matches, rpss stays on
                                // lstRpss[0] and NumSequence stays empty.
                                foreach (RPSS itemRpss in lstRpss)
                                {
                                    if (objf4b.Date >= itemRpss.DateEntreeSequence)
                                    {
                                        if (itemRpss.DateSortieSequence == DateTime.MinValue || objf4b.Date <= itemRpss.DateSortieSequence)
                                        {
                                            rpss = itemRpss;
                                            objf4b.NumSequence = rpss.NumSequence;
                                            break;
                                        }
                                    }
                                }

                                // The lower bound uses the chosen sequence's stay entry date. The
                                // upper bound on the next check uses the first RPSS record's stay
                                // exit date.
                                if (objf4b.Date < rpss.DateEntreeSejour)
                                {
                                    AjouterErreurDsControl(ref dscont, codeErreur + "C02", string.Format(Controle.DATE_PAS_DANS_SEJ, " de passage") + " (du " + rpss.DateEntreeSejour.ToShortDateString() + " au " + rpss.DateSortieSejour.ToShortDateString() + ")", ligne, false, cptrLignefic);
                                }
                                if (objf4b.Date > lstRpss[0].DateSortieSejour)
                                {
                                    AjouterErreurDsControl(ref dscont, codeErreur + "C12", Controle.DATE_SUP_SORTIE, ligne, false, cptrLignefic);
                                }

                                if (objf4b.Date < _dateMinAnnee)
                                {
                                    AjouterErreurDsControl(ref dscont, codeErreur + "C03", string.Format(Controle.DATE_INF_MINI, "de passage") + _annee, ligne, false, cptrLignefic);
                                }
                                else if (objf4b.Date > _dateMaxAnnee)
                                {
                                    if (rpss.DateSortieSejour == DateTime.MaxValue)
                                    {
                                        AjouterErreurDsControl(ref dscont, codeErreur + "C08", string.Format(Controle.SEJ_NON_TER_DATE_SUP_MAXI, "de passage") + _annee, ligne, true, cptrLignefic);
                                        errGlobal = true;
                                    }
                                    else
                                    {
                                        AjouterErreurDsControl(ref dscont, codeErreur + "C09", string.Format(Controle.SEJ_TER_DATE_SUP_MAX, "de passage") + _annee, ligne, false, cptrLignefic);
                                    }
                                }
                            }
                        }

                        //Controle SA
                        String codeSAMTPMSI = tabFichier4b[cST_CODE_SAMT];
                        if (!controlFormatSa(codeSAMTPMSI))
                        {
                            AjouterErreurDsControl(ref dscont, codeErreur + "CG005", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG005, ligne, true, cptrLignefic);
                            errGlobal = true;
                        }
                        else
                        {
                            // Keeps each distinct valid SA code once.
                            if (!lstsamt.Contains(codeSAMTPMSI))
                            {
                                lstsamt.Add(codeSAMTPMSI);
                            }

                            objf4b.CodeSA = codeSAMTPMSI;
                        }

                        //controle montant 
                        if (!errGlobal)
                        {
                            if (tabFichier4b[cST_MONTANT] == string.Empty)
                            {
                                AjouterErreurDsControl(ref dscont, codeErreur + "C10", string.Format(Controle.MNT_MANQ, " en euros"), ligne, false, cptrLignefic);
                            }
                            else if (!controlDecimal(tabFichier4b[cST_MONTANT]))
                            {
                                AjouterErreurDsControl(ref dscont, codeErreur + "CG004", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG004, ligne, true, cptrLignefic);
                                errGlobal = true;
                            }
                            else
                            {
                                // A parsed amount of zero or less gives a warning but is still
                                // stored on the line.
                                if (!Decimal.TryParse(tabFichier4b[cST_MONTANT], out montant) || montant <= 0)
                                {
                                    AjouterErreurDsControl(ref dscont, codeErreur + "C07", string.Format(Controle.MNT_ZERO_NEG, " en euros"), ligne, false, cptrLignefic);
                                }
                                objf4b.MontantTotal = montant;
                            }

                            // Amounts above 5000 are warnings only. For example, 5000 passes
                            // silently and 5000.01 is flagged C11.
                            if (montant > 5000)
                            {
                                AjouterErreurDsControl(ref dscont, codeErreur + "C11", string.Format(Controle.MNT_SUP, " en euros"), ligne, false, cptrLignefic);
                            }
                        }

                        // The per-SA tallies also count lines with blocking errors, adding 0 for
                        // unparsed amounts. Two lines for SA "A" with 100 and 50 give 2 passages
                        // and a total of 150.
                        if (dicSaNbPassages.ContainsKey(tabFichier4b[cST_CODE_SAMT]))
                        {
                            dicSaNbPassages[tabFichier4b[cST_CODE_SAMT]]++;
                        }
                        else
                        {
                            dicSaNbPassages.Add(tabFichier4b[cST_CODE_SAMT], 1);
                        }

                        if (dicSaMontantTot.ContainsKey(tabFichier4b[cST_CODE_SAMT]))
                        {
                            dicSaMontantTot[tabFichier4b[cST_CODE_SAMT]] += montant;
                        }
                        else
                        {
                            dicSaMontantTot.Add(tabFichier4b[cST_CODE_SAMT], montant);
                        }

                        // Only lines with no blocking error are kept for insertion.
                        if (!errGlobal)
                        {
                            result.Add(objf4b);
                        }
                    }

                    supprimerFichierValide = supprimerFichierValide ? supprimerFichierValide : errGlobal;
                } //fin de ligne

                // Saving and reports happen only when no line in the whole file failed.
                if (!supprimerFichierValide)
                {
                    EnregistrerListe(result);

                    #region rapports

                    Rapport r = new Rapport();
                    r.NumRapport = "R006";
                    r.Description = "Montant total par SA intervenants";
                    DataTable dtr = new DataTable();
                    dtr.Columns.Add("SA intervenant");
                    dtr.Columns.Add("Montant total");

                    foreach (String key in dicSaMontantTot.Keys)
                    {
                        dtr.Rows.Add(key, dicSaMontantTot[key]);
                    }

                    r.DonneesRapport = dtr;
                    AjouterRapportDsControl(ref dscont, r);

                    r = new Rapport();
                    r.NumRapport = "R007";
                    r.Description = "Nombre total de passages par SA intervenants";
                    dtr = new DataTable();
                    dtr.Columns.Add("SA intervenant");
                    dtr.Columns.Add("Passages");

                    foreach (String key in dicSaNbPassages.Keys)
                    {
                        dtr.Rows.Add(key, dicSaNbPassages[key]);
                    }

                    r.DonneesRapport = dtr;
                    AjouterRapportDsControl(ref dscont, r);
                    #endregion
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancelled import is recorded as failed, but the method still returns normally.
                supprimerFichierValide = true;
            }
            catch (Exception exc)
            {
                supprimerFichierValide = true;
                throw new AramisException(exc, "ControleFichier4b");
            }
            finally
            {
                // The control record is written, the reader closed and ValiderImportFichiersEntree
                // called on every exit path, including a rethrown exception.
                EnregistrerDsControl(dscont, supprimerFichierValide, cptrLignefic, nomfichierErr);
                if (readerFichier4b != null)
                {
                    readerFichier4b.Close();
                }
                ValiderImportFichiersEntree();
            }
            // Runs only on a normal return, including after a cancelled import.
            SupprimerLibelleErreurPerso(ref dscont);
            return dscont;
        }

        /// <summary>
        /// Rebuilds FICHIER4B, which discards any existing rows, and inserts one row per Fichier4b.
        /// Any failure is rethrown as AramisException.
        /// </summary>
        public void EnregistrerListe(List<Fichier4b> lst)
        {
            try
            {
                CreationTable();
                List<Format> lstf4b = new List<Format>();
                Format fmatf4b;
                foreach (Fichier4b obj in lst)
                {
                    fmatf4b = new Format();
                    // The field names must match the @ placeholders of the INSERT statement below.
                    fmatf4b.ChampFormat.Add(new ChampFormat("IdentSej", 0, 0, DbType.String, obj.IdentSejour, null));
                    fmatf4b.ChampFormat.Add(new ChampFormat("Date", 2, 0, DbType.DateTime, obj.Date, null));
                    fmatf4b.ChampFormat.Add(new ChampFormat("Intervenant", 3, 0, DbType.String, obj.CodeSA, null));
                    fmatf4b.ChampFormat.Add(new ChampFormat("MntTotal", 4, 0, DbType.Decimal, obj.MontantTotal, null));
                    fmatf4b.ChampFormat.Add(new ChampFormat("NumSequentiel", 0, 0, DbType.String, obj.NumSequentiel, null));
                    fmatf4b.ChampFormat.Add(new ChampFormat("NumSequence", 0, 0, DbType.String, obj.NumSequence, null));

                    lstf4b.Add(fmatf4b);
                }

                if (!Etat.BaseEtab.Insertion("INSERT into FICHIER4B (IdentSej,  Date, Intervenant, MntTotal, NumSequentiel, NumSequence) values (@IdentSej, @Date, @Intervenant, @MntTotal, @NumSequentiel, @NumSequence)", lstf4b))
                {
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, "INSERT into FICHIER4B (IdentSej,  Date, Intervenant, MntTotal, NumSequentiel, NumSequence) values (@IdentSej, @Date, @Intervenant, @MntTotal, @NumSequentiel, @NumSequence)"));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerListeChargeMatMed");
            }
        }

        /// <summary>
        /// Récupération de la liste des Fichier4b
        /// </summary>
        /// <returns></returns>
        public List<Fichier4b> RecupererFichier4b()
        {
            try
            {
                if (!Etat.BaseEtab.VerificationTableExist("FICHIER4B"))
                {
                    return new List<Fichier4b>();
                }
                else
                {
                    // The column order must match the positional indexes used by
                    // TransformationEnListObjet.
                    return TransformationEnListObjet(Etat.BaseEtab.Selection("select Id, IdentSej,  Date, Intervenant, MntTotal, NumSequentiel, NumSequence from FICHIER4B"));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererFichier4b");
            }
        }

        /// <summary>
        /// Maps each selected row by position: Id, IdentSej, Date, Intervenant, MntTotal,
        /// NumSequentiel and NumSequence. One failed conversion aborts the whole list.
        /// </summary>
        private List<Fichier4b> TransformationEnListObjet(List<List<object>> list)
        {
            List<Fichier4b> lsFichier4b = new List<Fichier4b>();
            try
            {
                Fichier4b obj;
                foreach (List<object> Ligne in list)
                {
                    obj = new Fichier4b();
                    obj.Id = Convert.ToInt32(Ligne[0]);
                    obj.IdentSejour = Convert.ToString(Ligne[1]);
                    obj.Date = Convert.ToDateTime(Ligne[2]);
                    obj.CodeSA = Convert.ToString(Ligne[3]);
                    obj.MontantTotal = Convert.ToDecimal(Ligne[4]);
                    obj.NumSequentiel = Convert.ToString(Ligne[5]);
                    obj.NumSequence = Convert.ToString(Ligne[6]);
                    lsFichier4b.Add(obj);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformationEnListObjet");
            }
            return lsFichier4b;
        }

        /// <summary>
        /// Drops FICHIER4B if present, then creates it with an auto-increment id and an index on
        /// IdentSej. IdentSej is 20 characters wide, matching the longest padded identifier.
        /// </summary>
        private void CreationTable()
        {
            if (Etat.BaseEtab.VerificationTableExist("FICHIER4B"))
            {
                if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, "FICHIER4B")))
                {
                    throw new Exception("Problème suppression table FICHIER4B");
                }
            }
            if (!Etat.BaseEtab.CreationNouvelleTable("CREATE TABLE FICHIER4B (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20),  Date DateTime, Intervenant VARCHAR(20), MntTotal REAL, NumSequentiel varchar(5), NumSequence varchar(4));" +
                "CREATE INDEX IDX_FICHIER4B_IDENT_SEJ on FICHIER4B (IdentSej);"))
            {
                throw new Exception("Problème création table FICHIER4B");
            }
        }
    }

    /// <summary>
    /// One accepted line of the 4b file. Date keeps DateTime.MinValue when no date was given, and
    /// MontantTotal holds the line's own amount.
    /// </summary>
    public class Fichier4b
    {
        public int Id;
        public String IdentSejour = "";
        public decimal MontantTotal;
        public DateTime Date = DateTime.MinValue;
        public String CodeSA = "";
        public String NumSequentiel = "";
        public String NumSequence = "";
    }
}
