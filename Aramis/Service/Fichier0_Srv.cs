/*
 * Validates a semicolon-separated file that maps PMSI stay numbers to internal stay numbers, and
 * loads it into the CORRESP_SEJOUR table of the establishment database. Each line is checked for
 * the delimiter, for both numbers being present and for a matching RPSS stay. Valid lines are
 * collected and inserted in one batch. SQL queries over the inserted rows then report duplicate
 * mappings and RPSS stays with no mapping. Messages accumulate in a dsControle, which is persisted
 * through EnregistrerDsControl. If any line or uniqueness check fails, the table is dropped so
 * that no partial mapping remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.Common;
using System.IO;

namespace Quatevia.ENCC.Aramis.Service
{
    public class Fichier0_Srv : FicEntreeBase_Srv
    {
        /// <summary>
        /// Identifier of this input file. It appears in the error file name, in the FichierImport
        /// descriptor and in the "F0-" prefix of error codes.
        /// </summary>
        private const int ID_FIC = 0;

        /// <summary>
        /// Returns the control result even when the import is cancelled, because
        /// AnnulationImportException is swallowed. Any other exception is wrapped in
        /// AramisException.
        /// </summary>
        public dsControle ControleFichierIdentificationSejour(string nomfichier)
        {
            StreamReader readerFichier0 = null;
            RPSSSrv rpssSrv = new RPSSSrv();
            RPSS rpss = new RPSS();
            List<RPSS> lstRpss = new List<RPSS>();

            // Sets the shared establishment state to local stay identification before any
            // validation starts.
            Etat.EtabEnCours.IdentSej = TypeIdentSejour.LOCAL;
            dsControle dscont = new dsControle();
            dscont.FichierEnControl = new FichierImport(ID_FIC, nomfichier);

            // With ID_FIC = 0, the error report is NOM_FIC_ERREUR followed by "0.csv" in
            // _nomRepFichiers.
            string nomfichierErr = NOM_FIC_ERREUR + ID_FIC + ".csv";
            VerifierFichierOuvert(_nomRepFichiers + nomfichierErr);
            int cptrLignefic = 0;
            bool supprimerFichierValide = false;
            bool errGlobal = false;
            String codeErreur = "F" + ID_FIC + "-";
            try
            {
                //1- Lecture du fichier
                readerFichier0 = new StreamReader(nomfichier);

                String ligne = null;
                // The table is rebuilt on every run, so rows from an earlier import never mix with
                // this file's rows.
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_CORRESP_SEJOUR))//Suppression de la table si elle existe
                {
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_CORRESP_SEJOUR)))
                    {
                        throw new Exception("Problème suppression table CORRESP_SEJOUR");
                    }
                }
                if (!Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_CORRESP_SEJOUR))//Creation de la table controle
                {
                    throw new Exception("Problème création table CORRESP_SEJOUR");
                }

                List<Format> lstControle = new List<Format>();

                while ((ligne = readerFichier0.ReadLine()) != null)//ReadLine : lit la ligne du fichier le point à la fin
                {
                    // errGlobal is per line here. The sticky file-level flag is
                    // supprimerFichierValide.
                    errGlobal = false;
                    cptrLignefic++;
                    if (String.IsNullOrEmpty(ligne.Trim()))
                        continue;
                    //1- controle du délimiteur obligatoire et unique
                    if (!controledelimiteur(ligne))
                    {
                        AjouterErreurDsControl(ref dscont, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, ligne, true, cptrLignefic);
                        errGlobal = true;
                    }

                    if (!errGlobal )
                    {
                        String[] arrayLigne = ligne.Split(';');
                        Utils.TransformationParametre(ref arrayLigne, ref ligne);

                        // Column 0 is the PMSI stay number and column 1 the internal one. A
                        // missing value in either column is blocking, and each is reported under
                        // its own code.
                        if (!controlChampNonNull(arrayLigne[0]))
                        {
                            AjouterErreurDsControl(ref dscont, codeErreur + "C01", Controle.SEJ_PMSI_MANQ, ligne, true, cptrLignefic);
                            errGlobal = true;
                        }

                        if (!controlChampNonNull(arrayLigne[1]))
                        {
                            AjouterErreurDsControl(ref dscont, codeErreur + "C03", Controle.SEJ_ADM_MANQ, ligne, true, cptrLignefic);
                            errGlobal = true;
                        }

                        if (!errGlobal)
                        {
                            Format obj = new Format();
                            obj.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, Etat.EtabEnCours.FINESS, null));
                            obj.ChampFormat.Add(new ChampFormat("NumSejourPmsi", 0, 0, DbType.String, arrayLigne[0], null));
                            obj.ChampFormat.Add(new ChampFormat("NumSejourInterne", 0, 0, DbType.String, arrayLigne[1], null));
                            lstControle.Add(obj);
                        }

                        // The RPSS lookup runs for every line that passed the delimiter check,
                        // even when one of the numbers was missing. An unknown PMSI stay adds the
                        // blocking CG007.
                        lstRpss = rpssSrv.ObtenirRpssParId(arrayLigne[0]);
                        if (lstRpss.Count <= 0)
                        {
                            AjouterErreurDsControl(ref dscont, "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007, ligne, true, cptrLignefic);
                            errGlobal = true;
                        }
                    }
                    // Once any line fails, the flag stays true for the rest of the file.
                    supprimerFichierValide = supprimerFichierValide ? supprimerFichierValide : errGlobal;
                }
                // Une ligne en erreur suffit à mettre le fichier en erreur
                errGlobal = supprimerFichierValide;

                // Valid lines are inserted even when other lines failed, because the duplicate and
                // coverage queries below run against the table contents.
                if (!Etat.BaseEtab.Insertion(Requete.INSERTION_CORRESP_SEJOUR, lstControle))
                {
                    throw new Exception("Problème insertion ORRESP_SEJOUR");
                }

                // Duplicate mappings have no file line, so they get negative pseudo line numbers.
                // These continue across both queries: two duplicated PMSI numbers and one
                // duplicated internal number give -1, -2 and -3.
                int numLigne = 0;
                foreach (List<object> data in Etat.BaseEtab.Selection(Requete.SELECT_CC4_NUMSEJ_PMSI))
                {
                    numLigne--;
                    AjouterErreurDsControl(ref dscont, codeErreur + "C04", Controle.UNICITE_CORRESP, data[0].ToString(), true, numLigne);
                    errGlobal = true;
                }
                foreach (List<object> data in Etat.BaseEtab.Selection(Requete.SELECT_CC4_NUMSEJ_INTERNE))
                {
                    numLigne--;
                    AjouterErreurDsControl(ref dscont, codeErreur + "C04", Controle.UNICITE_CORRESP, data[0].ToString(), true, numLigne);
                    errGlobal = true;
                }
                {
                    // Lists RPSS stays with no entry in the mapping table. Numbering restarts at
                    // 0, and these entries are passed false and leave errGlobal unchanged, unlike
                    // the blocking checks.
                    String request = "Select distinct NumSejourHAD FROM RPSS where NumSejourHAD not in (SELECT NumSejourPmsi FROM CORRESP_SEJOUR)";
                    numLigne = 0;
                    foreach (List<object> data in Etat.BaseEtab.Selection(request))
                    {
                        numLigne--;
                        AjouterErreurDsControl(ref dscont, codeErreur + "C02", string.Format(Controle.SEJ_PMSI_ABSENT_FIC, Etat.ChampPMSI.ToString()), data[0].ToString(), false, numLigne);
                    }

                    // Drops the table right away when a line failed. The existence check in
                    // finally then avoids a second drop.
                    if (supprimerFichierValide)
                    {
                        if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_CORRESP_SEJOUR))//Suppression de la table
                        {
                            if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_CORRESP_SEJOUR)))
                            {
                                throw new Exception("Problème suppression table CORRESP_SEJOUR");
                            }
                        }
                    }
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
            }
            catch (Exception exc)
            {
                throw new AramisException(exc, "ControleFichierIdentificationSejour");
            }
            finally
            {
                if (readerFichier0 != null)
                {
                    readerFichier0.Close();
                }
                // errGlobal is true whenever a line or a uniqueness check failed. A drop failure
                // here throws before EnregistrerDsControl runs.
                if (errGlobal)
                {
                    if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_CORRESP_SEJOUR))//Suppression de la table
                    {
                        if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_CORRESP_SEJOUR)))
                        {
                            throw new Exception("Problème suppression table CORRESP_SEJOUR");
                        }
                    }
                }
                EnregistrerDsControl(dscont, errGlobal, cptrLignefic, nomfichierErr);

            }
            return dscont;
        }
    }
}
