namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Requêtes SQL communes.
    /// </summary>
    public class Requete
    {
        public const string DROP_TABLE = "DROP TABLE IF EXISTS {0}";

        /// <summary>Correspondance numéro de séjour PMSI / numéro administratif (fichier 0), sans unicité : les doublons sont contrôlés après l'insertion.</summary>
        public const string TABLE_CORRESP_SEJOUR = "CORRESP_SEJOUR";
        public const string CREATION_TABLE_CORRESP_SEJOUR = "CREATE TABLE CORRESP_SEJOUR (Finess varchar(9), NumSejourPmsi varchar(20), NumSejourInterne varchar(20));" +
                                                            "CREATE INDEX IDX_CORRESP_NUM_PMSI on CORRESP_SEJOUR (NumSejourPmsi);" +
                                                            "CREATE INDEX IDX_CORRESP_NUM_INTERNE on CORRESP_SEJOUR (NumSejourInterne);";
        public const string INSERTION_CORRESP_SEJOUR = "INSERT INTO CORRESP_SEJOUR (Finess, NumSejourPmsi, NumSejourInterne) VALUES (@Finess, @NumSejourPmsi, @NumSejourInterne)";
        public const string SELECT_CC4_NUMSEJ_PMSI = "SELECT NumSejourPmsi FROM CORRESP_SEJOUR GROUP BY NumSejourPmsi HAVING COUNT(*) > 1";
        public const string SELECT_CC4_NUMSEJ_INTERNE = "SELECT NumSejourInterne FROM CORRESP_SEJOUR GROUP BY NumSejourInterne HAVING COUNT(*) > 1";
    }

    /// <summary>
    /// Outils des contrôles de fichiers.
    /// </summary>
    public class Utils
    {
        /// <summary>Caractère qui remplace le ; à l'intérieur d'une valeur.</summary>
        private const char CARACTERE_ECHAPPEMENT = 'Þ';

        /// <summary>Rend leur ; aux valeurs et à la ligne, une fois la ligne découpée.</summary>
        public static void TransformationParametre(ref string[] champs, ref string ligne)
        {
            for (int i = 0; i < champs.Length; i++)
            {
                champs[i] = champs[i].Replace(CARACTERE_ECHAPPEMENT, ';');
            }
            ligne = ligne.Replace(CARACTERE_ECHAPPEMENT, ';');
        }
    }

    /// <summary>
    /// Messages des services.
    /// </summary>
    public class Message
    {
        /// <summary>{0} : erreurs bloquantes, {1} : erreurs non bloquantes.</summary>
        public const string LIEN_RAPPORT_ERREUR = "Rapport d'erreurs : {0} erreur(s) bloquante(s), {1} erreur(s) non bloquante(s)";
    }
}
