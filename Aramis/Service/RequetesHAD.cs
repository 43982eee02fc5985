using System;

namespace Quatevia.ENCC.Aramis.Service
{
    public class RequetesHAD
    {
        /// <summary>
        /// Same five columns, in the same order, as SELECT_RPSS.
        /// </summary>
        public const string RPSS_ETOILE = "RPSS.id, RPSS.Finess, RPSS.NumSejourHAD, RPSS.DateEntree, RPSS.DateSortie";

        /// <summary>
        /// Table RPSS de la base sejour
        /// </summary>
        /// <remarks>
        /// Le champ Mode de sortie n'est pas obligatoirement remplie ( il est obligatoire pour les séquences, cf. TRA )
        /// </remarks>
        public const string TABLE_RPSS= "RPSS";
        /// <summary>
        /// The index on NumSejourHAD serves the id lookup in INSERTION_RPSS and the joins with TRA
        /// and CORRESP_SEJOUR.
        /// </summary>
        public const string CREATION_TABLE_RPSS = "CREATE TABLE RPSS (" +
                     "id  INTEGER PRIMARY KEY AUTOINCREMENT, Finess varchar(9), " +  "NumSejourHAD varchar(20),DateEntree DateTime,DateSortie DateTime, ModeSortie varchar(1)" + "); " +
                     "CREATE INDEX IDX_RPSS_NUM_SEJ_HAD on RPSS (NumSejourHAD);";
        /// <summary>
        /// When NumSejourHAD is already stored, the subquery reuses its id, so OR REPLACE
        /// overwrites that row. With no match the subquery yields NULL and SQLite assigns a new id.
        /// A stay that appears twice in the file therefore keeps only its last line. NumSejourHAD
        /// has no unique constraint, so only this subquery keeps one row per stay.
        /// </summary>
        public const string INSERTION_RPSS= "INSERT or replace INTO RPSS " +
                     "(id, NumSejourHAD,Finess,DateEntree,DateSortie, ModeSortie) values ((select ID from rpss where NumSejourHAD=@NumSejourHAD), " +
                        "@NumSejourHAD,@Finess,@DateEntree,@DateSortie, @ModeSortie)";

        public const string SELECT_RPSS= "select RPSS.id, RPSS.Finess, RPSS.NumSejourHAD, RPSS.DateEntree, RPSS.DateSortie from RPSS;";
        public const string SELECT_RPSS_PAR_ID_INTERNE = "select RPSS.id, RPSS.Finess, RPSS.NumSejourHAD, RPSS.DateEntree, RPSS.DateSortie, TRA.NumSequentiel, TRA.NumSequence, DateDebSeq, DateFinSeq, ModeSortie  "
                                                      + "from RPSS, CORRESP_SEJOUR C, TRA "
                                                      + "where RPSS.NumSejourHAD = C.NumSejourPMSI and RPSS.Finess = C.Finess and TRA.NumSejourHAD = RPSS.NumSejourHAD " 
                                                      + " and NumSejourInterne = @NumSejour" 
                                                      + " group by TRA.NumSequentiel, TRA.NumSequence";
        public const string SELECT_RPSS_PAR_ID_PMSI = "select RPSS.id, RPSS.Finess, RPSS.NumSejourHAD, RPSS.DateEntree, RPSS.DateSortie, TRA.NumSequentiel, TRA.NumSequence, DateDebSeq ,DateFinSeq, ModeSortie "
                                                       + "from RPSS, TRA " 
                                                       + " where TRA.NumSejourHAD = RPSS.NumSejourHAD " 
                                                       + "  and RPSS.NumSejourHAD  = @NumSejour " 
                                                       + " group by TRA.NumSequentiel, TRA.NumSequence";
        public const string SELECT_SEJOUR_ABSENT_CORRESP = "Select distinct NumSejourHAD FROM RPSS where NumSejourHAD not in (SELECT NumSejourPmsi FROM CORRESP_SEJOUR)";

        /// <summary>
        /// Only stays present in both TRA and RPSS appear. DISTINCT collapses repeated rows for the
        /// same sequence and dates.
        /// </summary>
        public const string SELECT_DATERAPSS = "select distinct Numsequentiel, NumSequence, DateDebSejour, DateFinSejour, DateDebSeq, DateFinSeq from tra T, rpss R where T.NumSejourHAD = R.NumSejourHAD";

        /// <summary>
        /// Table TRA de la base sejour
        /// </summary>
        /// <remarks>
        /// La date de fin du séjour est toujours remplie, la date de fin de Sequence est normalement remplie si le dernier Mode de sortie est Mutation, Transfert ou Décès.
        /// </remarks>
        public const string TABLE_TRA = "TRA";
        /// <summary>
        /// TRA declares no key. NumSejourHAD links it to RPSS, and NumSequence is indexed for
        /// lookups by sequence.
        /// </summary>
        public const string CREATION_TABLE_TRA = "CREATE TABLE TRA (NumSejourHAD varchar(20), NumSequentiel varchar(5), NumSequence varchar(4), DateDebSejour DATETIME ,DateFinSejour DATETIME, DateDebSeq DATETIME ,DateFinSeq DATETIME); " +
                    "CREATE INDEX IDX_TRA_NUM_SEJ_HAD on TRA (NumSejourHAD); " +
                    "CREATE INDEX IDX_TRA_NUM_SEQUENCE on TRA (NumSequence);";

        public const string INSERTION_TRA = "INSERT or replace  INTO TRA (NumSejourHAD, NumSequentiel, NumSequence, DateDebSejour, DateFinSejour, DateDebSeq ,DateFinSeq) " +
                                             "values (@NumSejourHAD, @NumSequentiel, @NumSequence, @DateDebSejour, @DateFinSejour, @DateDebSeq, @DateFinSeq)";

        /// <summary>
        /// Table Charge1 de la base sejour - Produits hôteliers spécifique étab. privés
        /// </summary>
        /// <remarks>
        /// Les nature de Date sont 0 = Date saisie; 1=Entrée séjour; 2=Sortie séjour; 3=Entrée séquence; 4=Sortie séquence
        /// </remarks>
        public const string TABLE_CHARGE1 = "CHARGE1";
        /// <summary>
        /// CHARGE2 uses the same layout. id is left out of the insert so that SQLite assigns it.
        /// </summary>
        public const string CREATION_TABLE_CHARGE1 = "CREATE TABLE CHARGE1 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20), TypeDepense INTEGER, DateDebut DateTime, DateFin DateTime, NatureDate INTEGER, Montant REAL, NumSequentiel varchar(5));" +
                                                     "CREATE INDEX IDX_CH1_IDENT_SEJ on CHARGE1 (IdentSej);";
        public const string INSERTION_CHARGE1 = "insert into CHARGE1 (IdentSej, TypeDepense, DateDebut, DateFin, NatureDate, Montant, NumSequentiel) " + 
                                                 "values (@IdentSej, @TypeDepense,  @DateDebut, @DateFin, @NatureDate, @Montant, @NumSequentiel);";
        public const string SELECT_TABLE_CHARGE1 = "select Id, IdentSej, TypeDepense, DateDebut, DateFin, NatureDate, Montant, NumSequentiel from CHARGE1";

        /// <summary>
        /// Table Charge2 de la base sejour - Produits hôteliers spécifique étab. privés
        /// </summary>
        /// <remarks>
        /// Les nature de Date sont 0 = Date saisie; 1=Entrée séjour; 2=Sortie séjour; 3=Entrée séquence; 4=Sortie séquence
        /// </remarks>
        public const string TABLE_CHARGE2 = "CHARGE2";
        public const string CREATION_TABLE_CHARGE2 = "CREATE TABLE CHARGE2 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20), TypeDepense INTEGER, DateDebut DateTime, DateFin DateTime, NatureDate INTEGER, Montant REAL, NumSequentiel varchar(5));" +
                                                     "CREATE INDEX IDX_CH2_IDENT_SEJ on CHARGE2 (IdentSej);";
        public const string INSERTION_CHARGE2 = "INSERT into CHARGE2 (IdentSej, TypeDepense, DateDebut, DateFin, NatureDate, Montant, NumSequentiel) " +
                                                 "values (@IdentSej, @TypeDepense,  @DateDebut, @DateFin, @NatureDate, @Montant, @NumSequentiel);";
        public const string SELECT_TABLE_CHARGE2 = "select Id, IdentSej, TypeDepense, DateDebut, DateFin, NatureDate, Montant, NumSequentiel from CHARGE2";

     
        /// <summary>
        /// Table Charge3 de la base sejour - Produits pharmaceutiques ou spécialités
        /// </summary>
        /// <remarks>
        /// Les nature de Date sont 0 = Date saisie; 1=Entrée séjour; 2=Sortie séjour; 3=Entrée séquence; 4=Sortie séquence
        /// Nature de depense corespond à NT1 dans la version 75 de ans, type de dépense à NT2 dans la version 75 de Ans
        /// </remarks>
        public const string TABLE_CHARGE3 = "CHARGE3";
        /// <summary>
        /// Same layout as CHARGE4 plus CodeUCD. A single Date takes the place of the DateDebut and
        /// DateFin of CHARGE1 and CHARGE2.
        /// </summary>
        public const string CREATION_TABLE_CHARGE3 = "CREATE TABLE CHARGE3 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20), TypeDepense INTEGER, Date DateTime, NatureDate INTEGER, Montant REAL, NBJour INTEGER, CodeUCD varchar(13), NumSequentiel varchar(5), NumSequence varchar(4));" +
                                                      "CREATE INDEX IDX_CH3_IDENT_SEJ on CHARGE3 (IdentSej);";
        public const string INSERTION_CHARGE3 = "INSERT into CHARGE3 (IdentSej, TypeDepense, Date, NatureDate, Montant, NBJour, CodeUCD, NumSequentiel, NumSequence) " +
                                                 "values (@IdentSej, @TypeDepense,  @Date, @NatureDate, @Montant, @NBJour, @CodeUCD, @NumSequentiel, @NumSequence);";
        public const string SELECT_TABLE_CHARGE3 = "select Id, IdentSej, TypeDepense, Date, NatureDate, Montant, NBJour, CodeUCD, NumSequentiel, NumSequence from CHARGE3";

        

        /// <summary>
        /// Table Charge4 de la base sejour - Prothèses, greffes suppléments
        /// </summary>
        /// <remarks>
        /// Les nature de Date sont 0 = Date saisie; 1=Entrée séjour; 2=Sortie séjour; 3=Entrée séquence; 4=Sortie séquence
        /// Nature de depense corespond à NT1 dans la version 75 de ans, type de dépense à NT2 dans la version 75 de Ans
        /// </remarks>
        public const string TABLE_CHARGE4 = "CHARGE4";
        public const string CREATION_TABLE_CHARGE4 = "CREATE TABLE CHARGE4 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20), TypeDepense INTEGER, Date DateTime, NatureDate INTEGER, Montant REAL, NBJour INTEGER, NumSequentiel varchar(5), NumSequence varchar(4));" +
                                                    "CREATE INDEX IDX_CH4_IDENT_SEJ on CHARGE4 (IdentSej);";
        public const string INSERTION_CHARGE4 = "INSERT into CHARGE4 (IdentSej, TypeDepense, Date, NatureDate, Montant, NBJour, NumSequentiel, NumSequence) " +
                                                 "values (@IdentSej, @TypeDepense,  @Date, @NatureDate, @Montant, @NBJour, @NumSequentiel, @NumSequence)";
        public const string SELECT_TABLE_CHARGE4= "select Id, IdentSej, TypeDepense, Date, NatureDate, Montant, NBJour, NumSequentiel, NumSequence from CHARGE4";

        /// <summary>
        /// Table SUIVI5 de la base sejour - Produits pharmaceutiques ou spécialités
        /// </summary>
        public const string TABLE_SUIVI5 = "SUIVI5";
        public const string CREATION_TABLE_SUIVI5 = "CREATE TABLE SUIVI5 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20),  Date DateTime, Intervenant VARCHAR(20), NBMinute INTEGER, NumSequentiel varchar(5), NumSequence varchar(4)); " +
                                                    "CREATE INDEX IDX_SUIVI5_IDENT_SEJ on SUIVI5 (IdentSej);";
        /// <summary>
        /// NBMInute reaches the NBMinute column because SQLite column names are case-insensitive.
        /// </summary>
        public const string INSERTION_SUIVI5= "INSERT into SUIVI5 (IdentSej, Date, Intervenant, NBMInute, NumSequentiel, NumSequence) " +
                                                 "values (@IdentSej, @Date, @Intervenant, @NBMInute, @NumSequentiel, @NumSequence)";
        public const string SELECT_TABLE_SUIVI5  = "SELECT id, IdentSej, Date, Intervenant, NBMInute, NumSequentiel, NumSequence  from SUIVI5;";

        /// <summary>
        /// Table SUIVI6 de la base sejour - Produits pharmaceutiques ou spécialités
        /// </summary>
        public const string TABLE_SUIVI6 = "SUIVI6";
        public const string CREATION_TABLE_SUIVI6= "CREATE TABLE SUIVI6 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20),  Date DateTime, Intervenant VARCHAR(20), MntHorsIndemnite REAL, NBPassage INTEGER, NumSequentiel varchar(5), NumSequence varchar(4)); " +
                                                    "CREATE INDEX IDX_SUIVI6_IDENT_SEJ on SUIVI6 (IdentSej);";
        public const string INSERTION_SUIVI6= "INSERT into SUIVI6 (IdentSej,  Date, Intervenant, MntHorsIndemnite, NBPassage, NumSequentiel, NumSequence) " +
                                                 "values (@IdentSej, @Date, @Intervenant, @MntHorsIndemnite, @NBPassage, @NumSequentiel, @NumSequence)";
        public const string SELECT_TABLE_SUIVI6 = "SELECT id, IdentSej,  Date, Intervenant, MntHorsIndemnite, NBPassage, NumSequentiel, NumSequence from SUIVI6;";

        /// <summary>
        /// Table LOGIST7 de la base sejour - Logistique
        /// </summary>
        /// <remarks>
        /// La nature de la LDP devrait être en fait une liste à choix où on a les LDP identifiées par leur code et ou leur libellé. pour l'instant,
        /// cela correspond à la colonne SOC_EVA (2ème colonne du TFL)
        /// </remarks>
        public const string TABLE_LOGIST7 = "LOGIST7";
                                           
        /// <summary>
        /// NumSequentiel has no declared type here, so SQLite gives it no type affinity, unlike the
        /// varchar(5) NumSequentiel columns of the other tables.
        /// </summary>
        public const string CREATION_TABLE_LOGIST7 = "CREATE TABLE LOGIST7 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20), NBPassage INTEGER, NatureLDP INTEGER, NumSequentiel); " +
                                      "CREATE INDEX IDX_LOG7_IDENT_SEJ on LOGIST7 (IdentSej);";
        public const string INSERTION_LOGIST7= "INSERT INTO LOGIST7 (IdentSej, NBPassage, NatureLDP, NumSequentiel) values (@IdentSej, @NBPassage, @NatureLDP, @NumSequentiel)";
        public const string SELECT_TABLE_LOGIST7 = "SELECT id, IdentSej, NBPassage, NatureLDP, NumSequentiel from LOGIST7;";
        /// <summary>
        /// Groups on IdentSej and NatureLDP and keeps groups with more than one row. SQLite fills
        /// the other columns from one row of each group, so each duplicated pair appears once
        /// rather than once per copy.
        /// </summary>
        public const string SELECT_TABLE_LOGIST7_DOUBLONS = "select id, IdentSej, NBPassage, NatureLDP, NumSequentiel from  (select  count(*) as COMPTE, id, IdentSej, NBPassage, NatureLDP, NumSequentiel from logist7 " +
                                                    " group by identsej, natureldp) where  COMPTE>1";

        /// <summary>
        /// Table FICHIER8 de la base sejour - Fichier 8
        /// </summary>
        public const string TABLE_FICHIER8 = "FICHIER8";
        public const string CREATION_TABLE_FICHIER8 = "CREATE TABLE FICHIER8 (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20), SAMT Varchar(20), Nb_UO INTEGER, Date DateTime,  NumSequentiel varchar(5), NumSequence varchar(4)); " +
                                      "CREATE INDEX IDX_FIC8_IDENT_SEJ on FICHIER8 (IdentSej);";
        public const string INSERTION_FICHIER8= "INSERT into FICHIER8 (IdentSej, SAMT, Nb_UO, Date, NumSequentiel, NumSequence) values (@IdentSej, @SAMT, @Nb_UO, @Date, @NumSequentiel, @NumSequence)";
        public const string SELECT_FICHIER8 = "SELECT id, IdentSej, SAMT, Nb_UO, Date, NumSequentiel, NumSequence from FICHIER8;";

        /// <summary>
        /// Table FICHIER4B de la base sejour - Fichier 4B
        /// </summary>
        public const string TABLE_FICHIER4B = "FICHIER4B";
        public const string CREATION_TABLE_FICHIER4B = "CREATE TABLE FICHIER4B (id INTEGER PRIMARY KEY AUTOINCREMENT, IdentSej  varchar(20),  Date DateTime, Intervenant VARCHAR(20), MntTotal REAL, NumSequentiel varchar(5), NumSequence varchar(4));" +
                                                    "CREATE INDEX IDX_FICHIER4B_IDENT_SEJ on FICHIER4B (IdentSej);";
        public const string INSERTION_FICHIER4B = "INSERT into FICHIER4B (IdentSej,  Date, Intervenant, MntTotal, NumSequentiel, NumSequence) " +
                                                 "values (@IdentSej, @Date, @Intervenant, @MntTotal, @NumSequentiel, @NumSequence)";
        public const string SELECT_TABLE_FICHIER4B = "select Id, IdentSej,  Date, Intervenant, MntTotal, NumSequentiel, NumSequence from FICHIER4B";


        /// <summary>
        /// Table AUTRE_PARAM de la base sejour - Autre paramètre qui n'a pas besoin d'être affiché
        /// </summary>
        public const string TABLE_AUTRE_PARAM = "AUTRE_PARAM";
        public const string CREATION_TABLE_AUTRE_PARAM = "CREATE TABLE AUTRE_PARAM (Finess varchar(9), Cle varchar(50) PRIMARY KEY, valeur varchar(50));";
        public const string SELECT_AUTRE_PARAM = "SELECT cle, valeur from AUTRE_PARAM";
        /// <summary>
        /// Cle is the only key. Writing an existing key deletes the old row and inserts a new one,
        /// and since Finess is not in the column list it becomes NULL.
        /// </summary>
        public const string INSERTION_AUTRE_PARAM = "INSERT or REPLACE INTO AUTRE_PARAM (Cle, Valeur) VALUES (@Cle, @Valeur)";
    }
}
