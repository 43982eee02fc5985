/*
 * Holds the fixed identifiers and messages used by the file checks: messages for the general
 * checks CG001 to CG007, CodeControle instances that wrap some of those codes, the same codes as
 * plain strings, and two series of per-file check codes. Nothing is computed. Every value is a
 * constant or a static readonly instance created once, when the class is first used.
 */
namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Contrôles communs à tous les fichiers (CG) et codes des contrôles propres à chaque fichier (C).
    /// </summary>
    public class Controle
    {
        /// <summary>
        /// Protected, so code outside the class and its subclasses cannot create it; every member
        /// is static or constant and is read without an instance.
        /// </summary>
        protected Controle()
        {
        }

        /// <summary>Code d'un contrôle.</summary>
        public class CodeControle
        {
            /// <summary>
            /// Stores the name as given, with no check, so null or empty is accepted.
            /// </summary>
            public CodeControle(string nomCtrl)
            {
                NomCtrl = nomCtrl;
            }

            /// <summary>
            /// The setter is private, so only code inside CodeControle can change the name, and
            /// here only the constructor does.
            /// </summary>
            public string NomCtrl { get; private set; }
        }

        /// <summary>
        /// Each LIB_ message pairs with the CODE_ constant that has the same suffix; for example,
        /// LIB_CG003 is the message for CODE_CG003, "CG003".
        /// </summary>
        public const string LIB_CG001 = "Le délimiteur « ; » est absent de la ligne";
        public const string LIB_CG002 = "Le nombre de champs de la ligne est incorrect";
        public const string LIB_CG003 = "Le format de la date est incorrect (format attendu : JJMMAAAA)";
        public const string LIB_CG004 = "Le format du montant est incorrect";
        public const string LIB_CG005 = "Le format du code SA est incorrect";
        public const string LIB_CG006 = "L'identifiant du séjour n'est pas renseigné";
        public const string LIB_CG007 = "Le séjour n'existe pas dans les données PMSI importées";

        /// <summary>
        /// Each CHP_ field is one shared instance with the same text as its CODE_ constant. A
        /// reference comparison matches only this field, not a new CodeControle("CG001").
        /// </summary>
        public static readonly CodeControle CHP_CG001 = new CodeControle("CG001");
        public static readonly CodeControle CHP_CG002 = new CodeControle("CG002");
        public static readonly CodeControle CHP_CG003 = new CodeControle("CG003");
        public static readonly CodeControle CHP_CG004 = new CodeControle("CG004");
        public static readonly CodeControle CHP_CG006 = new CodeControle("CG006");
        public static readonly CodeControle CHP_CG007 = new CodeControle("CG007");

        public const string CODE_CG001 = "CG001";
        public const string CODE_CG002 = "CG002";
        public const string CODE_CG003 = "CG003";
        public const string CODE_CG004 = "CG004";
        public const string CODE_CG005 = "CG005";
        public const string CODE_CG006 = "CG006";
        public const string CODE_CG007 = "CG007";

        /// <summary>
        /// The C_ and CODE_C series hold identical strings wherever both define a number (C_01 and
        /// CODE_C01 are both "C01"), so a string comparison cannot tell them apart.
        /// </summary>
        public const string C_01 = "C01";
        public const string C_02 = "C02";
        public const string C_03 = "C03";
        public const string C_04 = "C04";
        public const string C_05 = "C05";
        public const string C_06 = "C06";
        public const string C_07 = "C07";
        public const string C_09 = "C09";
        public const string C_10 = "C10";
        public const string C_11 = "C11";
        public const string C_12 = "C12";
        public const string C_13 = "C13";
        public const string C_14 = "C14";
        public const string C_16 = "C16";
        public const string C_17 = "C17";
        public const string C_19 = "C19";
        public const string C_20 = "C20";
        public const string C_21 = "C21";
        public const string C_22 = "C22";
        public const string C_23 = "C23";

        public const string CODE_C01 = "C01";
        public const string CODE_C02 = "C02";
        public const string CODE_C04 = "C04";
        public const string CODE_C05 = "C05";
        public const string CODE_C06 = "C06";
        public const string CODE_C07 = "C07";
        public const string CODE_C08 = "C08";
        public const string CODE_C09 = "C09";
        public const string CODE_C10 = "C10";
        public const string CODE_C11 = "C11";
        public const string CODE_C13 = "C13";
        public const string CODE_C15 = "C15";
        public const string CODE_C16 = "C16";
        public const string CODE_C17 = "C17";
    }
}
