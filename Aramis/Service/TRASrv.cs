/*
 * Loads a fixed-width text file into the TRA table of the current establishment's database.
 * Enregistrer first drops the table through SupprimerTRA and rebuilds it through CreationTableTRA.
 * It then describes each field's column name, offset, length and type in a Format, and passes the
 * open reader to Etat.BaseEtab to insert the rows. The field layout depends on whether the current
 * establishment's status is SSR. Each method wraps any failure in an AramisException labelled with
 * its step.
 */
using System;
using System.IO;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.Aramis.Service
{
    public class TRASrv : ControlerSrv
    {

        /// <summary>
        /// Fonction permettant d'enregistrer le contenu d'un fichier TRA dans la table TRA.
        /// </summary>
        /// <param name="fileName">Chemin du fich</param>
        public void Enregistrer(string fileName)
        {
            StreamReader fichierReader = null;
            try
            {
                string requeteInsertion;

                // When the file is missing, nothing happens and any existing TRA rows are left
                // untouched.
                if (File.Exists(fileName))
                {
                    // Drop comes before create because CreationTableTRA only creates an absent
                    // table, so this order is what clears the previous rows.
                    SupprimerTRA();
                    CreationTableTRA();

                     // on ajoute le contenu du fichier dans la table TRA
                    fichierReader = new StreamReader(fileName);

                    IFormat pFormatEnreg = new Format();

                    // In the SSR layout the identifier spans 20 characters from offset 0, against
                    // 9 in the other layout. The later fields sit at different offsets, for
                    // example NumSequence at 25 here and 28 there.
                    if (Etat.EtabEnCours.Statut == Statut.SSR)
                    {
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("NumSejourHAD", 0, 20, System.Data.DbType.String));
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("NumSequentiel", 20, 5, System.Data.DbType.String));
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("NumSequence", 25, 4, System.Data.DbType.Int32));
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("DateDebSejour", 61, 8, System.Data.DbType.DateTime));
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("DateFinSejour", 71, 8, System.Data.DbType.DateTime));
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("DateDebSeq", 81, 8, System.Data.DbType.DateTime));
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("DateFinSeq", 89, 8, System.Data.DbType.DateTime));
                    }
                    else
                    {

                        pFormatEnreg.ChampFormat.Add(new ChampFormat("NumSejourHAD", 0, 9, System.Data.DbType.String));
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("NumSequentiel", 18, 5, System.Data.DbType.String));
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("NumSequence", 28, 4, System.Data.DbType.Int32));
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("DateDebSejour", 64, 8, System.Data.DbType.DateTime));
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("DateFinSejour", 74, 8, System.Data.DbType.DateTime));
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("DateDebSeq", 84, 8, System.Data.DbType.DateTime));
                        pFormatEnreg.ChampFormat.Add(new ChampFormat("DateFinSeq", 92, 8, System.Data.DbType.DateTime));
                    }

                    // Each @ parameter has the same name as a field declared above, so the two
                    // lists change together.
                    requeteInsertion = "INSERT or replace  INTO TRA (NumSejourHAD, NumSequentiel, NumSequence, DateDebSejour, DateFinSejour, DateDebSeq ,DateFinSeq) values (@NumSejourHAD, @NumSequentiel, @NumSequence, @DateDebSejour, @DateFinSejour, @DateDebSeq, @DateFinSeq)";
                    if (!Etat.BaseEtab.InsertionParFichierParFormat(requeteInsertion, fichierReader, pFormatEnreg))
                    {
                        // A false return from the insertion becomes an exception that carries the
                        // query text, which the catch below then wraps.
                        throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE, requeteInsertion));
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers receive every failure in this method as an AramisException, including
                // missing-table and insertion errors.
                throw new AramisException(ex, "EnregistrerTRA à partir de fichier");
            }
            finally
            {
                // The reader is still null if the file was absent or a failure came before it was
                // opened, so the close is guarded.
                if (fichierReader != null)
                {
                    fichierReader.Close();
                }
            }
        }


        /// <summary>
        /// Suppression de la table TRA
        /// </summary>
        public void SupprimerTRA()
        {
            try
            {
                // si la table TRA existe, on la supprime
                if (Etat.BaseEtab.VerificationTableExist("TRA"))
                {
                    // A false result from DropTable is turned into an exception, so a table that
                    // cannot be dropped stops the reload before creation.
                    if (!Etat.BaseEtab.DropTable(String.Format(Requete.DROP_TABLE, "TRA")))
                    {
                        throw new Exception(String.Format(Message.ERREUR_DROP_TABLE, "TRA"));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SupprimerTRA");
            }
        }

        /// <summary>
        /// Fonction permettant de créer la tabel TRA
        /// </summary>
        private void CreationTableTRA()
        {
            try
            {
                // When the table already exists it is reused as is, which is why Enregistrer drops
                // it first.
                if (!Etat.BaseEtab.VerificationTableExist("TRA"))
                {
                    // One batch creates the table and two non-unique indexes, one on NumSejourHAD
                    // and one on NumSequence.
                    if (!Etat.BaseEtab.CreationNouvelleTable("CREATE TABLE TRA (NumSejourHAD varchar(20), NumSequentiel varchar(5), NumSequence varchar(4), DateDebSejour DATETIME ,DateFinSejour DATETIME, DateDebSeq DATETIME ,DateFinSeq DATETIME); CREATE INDEX IDX_TRA_NUM_SEJ_HAD on TRA (NumSejourHAD); CREATE INDEX IDX_TRA_NUM_SEQUENCE on TRA (NumSequence);"))
                    {
                        throw new Exception(String.Format(Message.ERREUR_CREATION_TABLE, "TRA"));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableTRA");
            }
        }
    }
}
