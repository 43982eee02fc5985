/*
 * Stores free-form key/value settings in the establishment database's AUTRE_PARAM table and reads
 * them back. Every read first makes sure the table exists, reloads the whole table into the shared
 * static dictionary and then looks the key up, so a value written elsewhere is seen on the next
 * read. Every write also makes sure the table exists and then upserts one row by key. The version,
 * scenario and HONO_DIRECT_SEJOUR accessors are fixed-key wrappers over the same read and write
 * paths. Every failure is rewrapped in AramisException, tagged with the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis.Service
{
    public class AutreParamSrv
    {
        #region CONSTANTES
        private const string PARAM_VERSION = "version";
        private const string PARAM_SCENARIO = "scenario";
        private const string PARAM_HONO_DIRECT_SEJOUR = "HONO_DIRECT_SEJOUR";

        private const string TABLE_AUTRE_PARAM = "AUTRE_PARAM";
        /// <summary>
        /// Cle is the primary key, so each key holds at most one row. The upsert below relies on
        /// this to replace a row rather than add a second one, and the loader relies on it to add
        /// keys to a dictionary without collisions.
        /// </summary>
        private const string CREER_TABLE_AUTRE_PARAM = "CREATE TABLE AUTRE_PARAM (Finess varchar(9), Cle varchar(50) PRIMARY KEY, valeur varchar(50));";
        /// <summary>
        /// INSERT or REPLACE removes any row that has the same Cle before inserting, so writing an
        /// existing key overwrites its value.
        /// </summary>
        private const string INSERT_OR_REPLACE_AUTRE_PARAM = "INSERT or REPLACE INTO AUTRE_PARAM (Cle, Valeur) VALUES (@Cle, @Valeur)";
        private const string SELECT_AUTRE_PARAM = "SELECT cle, valeur from AUTRE_PARAM";
        #endregion

        #region MEMBRES PRIVES STATIQUES
        /// <summary>
        /// Static, so shared by all instances. ChargerListeAutreParam replaces it with a new
        /// dictionary on each read, so it holds the table as it was at the last read.
        /// </summary>
        private static Dictionary<string, string> _ListeAutreParam = new Dictionary<string, string>();
        #endregion

        #region PROPRIETES PUBLIQUES
        #endregion

        #region METHODES PUBLIQUES
        public bool ControlerVersion()
        {
            bool retour = false;
            try
            {
                // Loads the parameter table, creating it if absent, before the version is written
                // below.
                ObtenirVersion();
				
				// enregistrement de la version de l'application
				string versionApp = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
				// Version.ToString() gives the four-part version of the entry assembly, which
				// overwrites any stored version.
				EnregistrerVersion(versionApp);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ControlerVersion");
            }
            return retour;
        }

        public string ObtenirVersion()
        {
            // -1 is returned when no version key has been stored yet.
            string version = "-1";
            try
            {
                ChargerListeAutreParam();
                if (_ListeAutreParam.ContainsKey(PARAM_VERSION))
                {
                    version = _ListeAutreParam[PARAM_VERSION];
                }
                                
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ObtenirVersion");
            }
            return version;
        }

        public void EnregistrerVersion(string valeur)
        {
            try
            {
                EnregistrerAutreParam(PARAM_VERSION, valeur);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerVersion");
            }
        }
       
        public string ObtenirScenario()
        {
            // -1 is returned when no scenario key has been stored.
            string scenario = "-1";
            try
            {
                ChargerListeAutreParam();
                if (_ListeAutreParam.ContainsKey(PARAM_SCENARIO))
                {
                    scenario = _ListeAutreParam[PARAM_SCENARIO];
                }

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ObtenirScenario");
            }
            return scenario;
        }

        public void EnregistrerScenario(string valeur)
        {
            try
            {
                EnregistrerAutreParam(PARAM_SCENARIO, valeur);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerScenario");
            }
        }

        public string ObtenirHonoDirectSej()
        {
            // -1 is returned when the HONO_DIRECT_SEJOUR key has not been stored.
            string honoDirectSej = "-1";
            try
            {
                ChargerListeAutreParam();
                if (_ListeAutreParam.ContainsKey(PARAM_HONO_DIRECT_SEJOUR))
                {
                    honoDirectSej = _ListeAutreParam[PARAM_HONO_DIRECT_SEJOUR];
                }

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ObtenirHonoDirectSej");
            }
            return honoDirectSej;
        }

        public void EnregistrerHonoDirectSej(string valeur)
        {
            try
            {
                EnregistrerAutreParam(PARAM_HONO_DIRECT_SEJOUR, valeur);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerHonoDirectSej");
            }
        }

        /// <summary>
        /// Permettant d'enregistrer un paramètre non définit dans les tables par défaut
        /// </summary>
        /// <param name="cle">Clé du paramètre</param>
        /// <param name="valeur">Valeur du paramètre</param>
        public void EnregistrerAutreParam(string cle, string valeur)
        {
            try
            {
				// Makes sure the table exists so the upsert also works on a new database.
				CreationTableAutreParam();

                Format format = new Format();
                format.ChampFormat.Add(new ChampFormat("Cle", 0, 0, DbType.String, cle, null));
                format.ChampFormat.Add(new ChampFormat("Valeur", 0, 0, DbType.String, valeur, null));
                
                // A false result from ExecuterRequete is turned into an exception naming the
                // query, which the catch then wraps.
                if (!Etat.BaseEtab.ExecuterRequete(INSERT_OR_REPLACE_AUTRE_PARAM, format))
                {
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, INSERT_OR_REPLACE_AUTRE_PARAM));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerAutreParam");
            }
        }

        /// <summary>
        /// Permettant d'obtenir la valeur d'un paramètre non définit dans les tables par défaut
        /// </summary>
        /// <param name="cle">Clé du paramètre</param>
        /// <param name="valdefaut">Valeur par defaut, si le paramètre est non trouvé</param>        
        public string ObtenirAutreParam(string cle, string valdefaut)
        {
            string valeur = "";
            try
            {
                ChargerListeAutreParam();
                if (_ListeAutreParam.ContainsKey(cle))
                {
                    valeur = _ListeAutreParam[cle];
                }
                else
                {
                    // A missing key returns valdefaut exactly as given, including null.
                    valeur = valdefaut;
                }

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ObtenirAutreParam");
            }
            return valeur;
        }

        #endregion

        #region METHODES PRIVEES
        private void ChargerListeAutreParam()
        {
            // The dictionary is replaced before the query runs, so if the query fails the cache is
            // left empty rather than holding older values.
            _ListeAutreParam = new Dictionary<string, string>();
            try
            {
				CreationTableAutreParam();

                Format format = new Format();
                List<List<object>> res = Etat.BaseEtab.Selection(SELECT_AUTRE_PARAM, format);
                foreach (List<object> lobj in res)
                {
                    // Column 0 is cle and column 1 is valeur, as in SELECT_AUTRE_PARAM;
                    // Convert.ToString turns a database null into an empty string.
                    _ListeAutreParam.Add(Convert.ToString(lobj[0]), Convert.ToString(lobj[1]));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ChargerListeAutreParam");
            }
        }
		
		private void CreationTableAutreParam()
		{
			try
			{
				// The table is created only when it is missing, so stored parameters are kept.
				if (!Etat.BaseEtab.VerificationTableExist(TABLE_AUTRE_PARAM))
				{
					if (!Etat.BaseEtab.CreationNouvelleTable(CREER_TABLE_AUTRE_PARAM))
					{
						throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, CREER_TABLE_AUTRE_PARAM));
					}
				}
			}
			catch (Exception ex)
			{
				throw new AramisException(ex, "CreationTableAutreParam");
			}
		}
        #endregion
    }
}
