/*
 * Loads RPSS records from a positional text file into the RPSS table of the establishment
 * database, and reads them back as RPSS objects. Enregistrer drops the table, recreates it, then
 * passes the file and a Format of field descriptions to BaseEtab.InsertionParFichierParFormat.
 * ObtenirTousRpss and ObtenirRpssParId run a select and hand the rows to TransformationEnListRPSS,
 * which maps columns by position. SERVICE.Etat is the shared state: EtabEnCours chooses the field
 * layout and the query, and BaseEtab runs the SQL. Every public method wraps failures in an
 * AramisException that carries its context name.
 */
using System;
using System.Collections.Generic;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using SERVICE = Quatevia.ENCC.AramisBase.SERVICE;
using Common = Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.Aramis.Service
{
    public class RPSSSrv : SERVICE.ControlerSrv
    {
        /// <summary>
        /// Enregistrer les RPSS dans l'arboresence de aramis à partir d'un fichier 
        /// </summary>
        /// <param name="fileName">nom du fichier</param>
        public void Enregistrer(string fileName)
        {
            System.IO.StreamReader reader = null;
            try
            {
                // A missing file is not an error: nothing is dropped or inserted, and the existing
                // table is kept.
                if (System.IO.File.Exists(fileName))
                {
                    // Drop then create gives an empty table, so each load replaces the previous
                    // contents. The order matters because CreationTableRPSS does nothing when the
                    // table already exists.
                    SupprimerRPSS();
                    CreationTableRPSS();
                    // on definit le format
                    reader = new System.IO.StreamReader(fileName);
                    Format format = new Format();
                    // Only the NumSejourHAD field depends on the establishment status: its third
                    // argument is 20 for COLLECTIF and 9 otherwise. The table column is
                    // varchar(20), which fits both.
                    if (SERVICE.Etat.EtabEnCours.Statut == Statut.COLLECTIF)
                    {
                        format.ChampFormat.Add(new ChampFormat("NumSejourHAD", 41, 20, System.Data.DbType.String));
                    }
                    else
                    {
                        format.ChampFormat.Add(new ChampFormat("NumSejourHAD", 41, 9, System.Data.DbType.String));
                    }
                   // The field names match the parameters of INSERTION_RPSS (@Finess, @DateEntree,
                   // and so on), so they must stay in step with that query.
                   format.ChampFormat.Add(new ChampFormat("Finess", 3, 9, System.Data.DbType.String));
                   format.ChampFormat.Add(new ChampFormat("DateEntree", 85, 8, System.Data.DbType.DateTime));
                   format.ChampFormat.Add(new ChampFormat("DateSortie", 95, 8, System.Data.DbType.DateTime));
                   format.ChampFormat.Add(new ChampFormat("ModeSortie", 103, 1, System.Data.DbType.String));

                   // INSERTION_RPSS is an insert-or-replace whose id is looked up by NumSejourHAD.
                   // When two lines share a NumSejourHAD, the later line replaces the earlier row
                   // and keeps its id.
                   if (!SERVICE.Etat.BaseEtab.InsertionParFichierParFormat(
                               RequetesHAD.INSERTION_RPSS, reader, format))
                   {
                       throw new Exception(
                           string.Format(Message.ERREUR_INSERTION_TABLE, RequetesHAD.INSERTION_RPSS));
                   }
                }
            }
            catch (Exception exception)
            {
                // The insertion error thrown above is also caught here, so callers always receive
                // an AramisException that wraps it.
                throw new Common.AramisException(exception, "EnregistrerRPSS à partir de fichier");
            }
            finally
            {
                // reader stays null when the file is absent, or when a failure happens before it
                // is opened.
                if (null != reader)
                    reader.Close();
            }
        }

        /// <summary>
        /// Supprimer la table des RPSS du fichier sejour
        /// </summary>
        public void SupprimerRPSS()
        {
            try
            {
                // The drop runs only when the table exists, so calling this on a database without
                // an RPSS table does nothing.
                if (SERVICE.Etat.BaseEtab.VerificationTableExist(RequetesHAD.TABLE_RPSS))
                {
                    if (!SERVICE.Etat.BaseEtab.DropTable(
                               string.Format(SERVICE.Requete.DROP_TABLE, RequetesHAD.TABLE_RPSS)))
                    {
                       throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequetesHAD.TABLE_RPSS));
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Common.AramisException(exception, "SupprimerRPSS");
            }
        }


        /// <summary>
        /// Créer la table des RPSS du fichier sejour
        /// </summary>
        private void CreationTableRPSS()
        {
            try
            {
                if (!SERVICE.Etat.BaseEtab.VerificationTableExist(RequetesHAD.TABLE_RPSS))
                {
                    if (!SERVICE.Etat.BaseEtab.CreationNouvelleTable(
                               RequetesHAD.CREATION_TABLE_RPSS))
                    {
                      throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequetesHAD.TABLE_RPSS));
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Common.AramisException(exception, "CreationTableRPSS");
            }
        }

        /// <summary>
        /// SELECT_RPSS returns five columns, so only Id, Finess, NumsejourHAD and the two stay
        /// dates are filled. The sequence fields and ModeSortie keep their defaults.
        /// </summary>
        public List<RPSS> ObtenirTousRpss()
        {
            List<RPSS> listRpss = new List<RPSS>();
            try
            {
                listRpss = TransformationEnListRPSS(SERVICE.Etat.BaseEtab.Selection(RequetesHAD.SELECT_RPSS));
            }
            catch (Exception exception)
            {
                throw new Common.AramisException(exception, "ObtenirTousRpss");
            }
            return listRpss;
        }

        public List<RPSS> ObtenirRpssParId(string idSejour)
        {
            List<RPSS> listRpss = new List<RPSS>();
            try
            {
                Format format = new Format();
                
                // The only parameter is NumSejour, set to idSejour, which feeds @NumSejour in
                // either query.
                format.ChampFormat.Add(new ChampFormat("NumSejour", 0, 0, System.Data.DbType.String, idSejour));
                string sql = "" ;
                // With PMSI identifiers, idSejour is compared directly with RPSS.NumSejourHAD.
                // Otherwise it is matched through CORRESP_SEJOUR, from NumSejourInterne to
                // NumSejourPMSI. Both queries join TRA, so a stay with no TRA rows yields an empty
                // list.
                if (SERVICE.Etat.EtabEnCours.IdentSej == TypeIdentSejour.IDENT_SEJ_PMSI)
                {
                    sql = RequetesHAD.SELECT_RPSS_PAR_ID_PMSI;
                }
                else
                {
                    sql = RequetesHAD.SELECT_RPSS_PAR_ID_INTERNE;
                }

                listRpss = TransformationEnListRPSS(SERVICE.Etat.BaseEtab.Selection(sql, format));
            }
            catch (Exception exception)
            {
                throw new Common.AramisException(exception, "RecupererRpssParId");
            }
            return listRpss;
        }

        /// <summary>
        /// Columns are read by index, so their order must match the select lists in RequetesHAD: 0
        /// id, 1 Finess, 2 NumSejourHAD, 3 and 4 the stay dates.
        /// </summary>
        private List<RPSS> TransformationEnListRPSS(List<List<object>> list)
        {
            List<RPSS> listRpss = new List<RPSS>();
            try
            {
                RPSS rpss;
                foreach (List<object> listObject in list)
                {
                    rpss = new RPSS();
                    rpss.Id = System.Convert.ToInt32(listObject[0]);
                    rpss.Finess = System.Convert.ToString(listObject[1]);
                    rpss.NumsejourHAD = System.Convert.ToString(listObject[2]);
                    try
                    {
                        // A null or unconvertible entry date becomes DateTime.MinValue, and a
                        // missing exit date becomes DateTime.MaxValue, so a missing bound leaves
                        // the interval open on that side.
                        rpss.DateEntreeSejour = listObject[3].Equals(System.DBNull.Value) ? System.DateTime.MinValue : System.Convert.ToDateTime(listObject[3]);
                    }
                    catch
                    {
                        rpss.DateEntreeSejour = System.DateTime.MinValue;
                    }
                    try
                    {
                        rpss.DateSortieSejour = listObject[4].Equals(System.DBNull.Value) ? System.DateTime.MaxValue : System.Convert.ToDateTime(listObject[4]);
                    }
                    catch
                    {
                        rpss.DateSortieSejour = System.DateTime.MaxValue;
                    }
                    // Only the per-stay queries return more than five columns. They return ten, so
                    // indexes 5 to 9 are the TRA sequence number, sequence, sequence dates and
                    // ModeSortie.
                    if (listObject.Count > 5)
                    {
                        rpss.NumSequentielSejour = System.Convert.ToString(listObject[5]);
                        rpss.NumSequence = System.Convert.ToString(listObject[6]);
                        try
                        {
                            // Sequence dates use the same fallbacks as the stay dates: MinValue
                            // for a missing start and MaxValue for a missing end.
                            rpss.DateEntreeSequence = listObject[7].Equals(System.DBNull.Value) ? System.DateTime.MinValue : System.Convert.ToDateTime(listObject[7]);
                        }
                        catch
                        {
                            rpss.DateEntreeSequence = System.DateTime.MinValue;
                        }
                        try
                        {
                            rpss.DateSortieSequence = listObject[8].Equals(System.DBNull.Value) ? System.DateTime.MaxValue : System.Convert.ToDateTime(listObject[8]);
                        }
                        catch
                        {
                            rpss.DateSortieSequence = System.DateTime.MaxValue;
                        }
                        rpss.ModeSortie = System.Convert.ToString(listObject[9]);
                    }
                    

                    listRpss.Add(rpss);
                }

            }
            catch (Exception exception)
            {
                throw exception;
            }
            return listRpss;
        }


    }
}
