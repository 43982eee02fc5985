/*
 * Generates semicolon-separated test input files for the current establishment from every RPSS
 * record returned by RPSSSrv, under a directory named after Etat.EtabEnCours.FINESS.
 * CreerFichiersTEST2011_OQN and CreerFichiersTEST2011_DGF fill most files by walking the record
 * list repeatedly and giving each line a category and an amount. They stop once each category's
 * running total equals a fixed target. CreerFichiersTEST writes one random line per record
 * instead. These share DateFormat and CalcDateFin, which lift dates to the current year's start
 * and draw an end date from the shared _randomNbJour generator, while CreerFichierRSF separately
 * rewrites a fixed-width file into two derived fixed-width files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.IO;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// State shared between calls is limited to the two year bounds and the day-count generator;
    /// everything else is local to each method.
    /// </summary>
    public class FichiersTest:FicEntreeBase_Srv
    {

        /// <summary>
        /// _datMin is 1 January of Etat.ANNEE_EN_COURS; DateFormat and the act-date checks below
        /// lift earlier dates up to it.
        /// </summary>
        private DateTime _datMin = new DateTime(Etat.ANNEE_EN_COURS, 1, 1);
        private DateTime _datMax = new DateTime(Etat.ANNEE_EN_COURS, 12, 31);
        // un seul générateur : créés coup sur coup, des générateurs tireraient les mêmes nombres
        private Random _randomNbJour = new Random();

        /// <summary>
        /// test 2011 OQN
        /// </summary>
        public void CreerFichiersTEST2011_OQN()
        {
            #region initialiser
            // FC_admin is fixed to true here, so files go into the Ident_num_Admin subfolder,
            // fic0.txt is written, and every line's identifier is NumsejourHAD plus 1000000000
            // rather than the raw number.
            Boolean FC_admin = true;

            //fihcier dans un repertoire par établissement
            string dirpath = @"D:\Projets\Encc\had\Tests aramis 2011\" + Etat.EtabEnCours.FINESS + @"\";

            if (FC_admin)
            { dirpath += @"Ident_num_Admin\"; }
            else
            { dirpath += @"Ident_num_sej\"; }
            // CreateDirectory also creates any missing parent folders, so a new FINESS folder
            // needs no preparation.
            if (!Directory.Exists(dirpath))
            {
                Directory.CreateDirectory(dirpath);
            }

            #region services
            RPSSSrv rpsss = new RPSSSrv();
            Quatevia.ENCC.AramisBase.SERVICE.SaSrv saS = new Quatevia.ENCC.AramisBase.SERVICE.SaSrv();
            // Every file below is derived from this one list, in its returned order; the quota
            // sections walk it repeatedly from the top.
            List<RPSS> rpssL = rpsss.ObtenirTousRpss();
            List<SA> saL = saS.RecupererTouteSA();
            List<SA> saPsyL = saS.RecupererSAParType(TypeSA.SP2);
            List<SA> saUMeL = saS.RecupererSAParType(TypeSA.SP3);
            List<Quatevia.ENCC.AramisBase.DOMAINE.SA> saRsfL = saS.RecupererSAParType(TypeSA.Soins);
            Random rnd = new Random();
            #endregion
            #endregion

            #region identifiant numsejHAD établissement (disc G ANAP)
            if (FC_admin)
            {
                // fic0 maps each raw stay number to the shifted identifier used in the other
                // files, e.g. "123" becomes 1000000123; NumsejourHAD must parse as an Int32 or
                // Convert.ToInt32 throws.
                StreamWriter fileOut0 = new StreamWriter(dirpath + "fic0.txt", false, Encoding.Default);
                foreach(RPSS r in rpssL){
                    string s = r.NumsejourHAD + ";" + (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";";
                    fileOut0.WriteLine(s);
                }
                fileOut0.Close();
            }
            #endregion

            #region disc A - SP1
            //nb conventions totales
            Dictionary<string, decimal> maxConvention = new Dictionary<string, decimal>();
            // Target totals per convention type; the loop below keeps adding amounts to
            // conventions until each of the three keys holds exactly its target.
            maxConvention.Add("1", 2000);
            maxConvention.Add("2", 10000);
            maxConvention.Add("3", 50000);
            Dictionary<string, decimal> conventions = new Dictionary<string, decimal>();
            conventions.Add("1", 0);
            conventions.Add("2", 0);
            conventions.Add("3", 0);

            StreamWriter fileOut1 = new StreamWriter(dirpath + "fic1.txt", false, Encoding.Default);
            bool first = true;
            // i is advanced before use, so the first record gets type 2, then 3, 1, 2 and so on,
            // cycling across records and across passes.
            int i=1;
            // Each pass walks the whole record list; passes repeat until all three totals equal
            // their targets, so a short record list yields many lines per stay.
            while (first)
            {
                foreach (RPSS r in rpssL)
                {
                    string s = r.NumsejourHAD + ";";
                    if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                    i = (i == 3) ? 1 : i+1;
                    //montant > 0 pour commencer
                    decimal montant = (Convert.ToDecimal(rnd.Next(10, 99) + "." + rnd.Next(0, 200), System.Globalization.CultureInfo.InvariantCulture));
                    // montant is built as text from two random integers, e.g. 45 and 7 give 45.7
                    // and 45 and 150 give 45.150, parsed with the invariant culture so the dot is
                    // the decimal separator. A type already at its target is skipped with no line
                    // written, though i has already moved on.
                    if (conventions[i.ToString()] == maxConvention[i.ToString()])
                    { continue; }
                    // The last amount for a type is trimmed to the remainder so the total lands
                    // exactly on the target: with target 2000, total 1980.5 and a draw of 40.2,
                    // the line carries 19.5. Decimal arithmetic keeps the equality tests exact.
                    if (conventions[i.ToString()] + montant > maxConvention[i.ToString()])
                    { montant = maxConvention[i.ToString()] - conventions[i.ToString()]; }
                    conventions[i.ToString()] += montant;
                    // Entry date and computed end date both go through DateFormat, so dates before
                    // the current year print as 1 January.
                    s += i + ";" + DateFormat(r.DateEntreeSejour) + ";" + DateFormat(CalcDateFin(r)) + ";";
                    //exceptionnel
                    s += rnd.Next(1, 4) + ";";
                    //type convention
                    s += montant.ToString();

                    fileOut1.WriteLine(s);
                }
                // Checked only after a full pass; records whose type is already complete are
                // visited but produce no line.
                if (conventions["1"] == maxConvention["1"]
                && conventions["2"] == maxConvention["2"]
                && conventions["3"] == maxConvention["3"])
                { first = false; }
            }
            fileOut1.Close();
            #endregion

            #region disc E - Actes SC3
            StreamWriter fileOut3 = new StreamWriter(dirpath + "fic3.txt", false, Encoding.Default);

            // Act types 10 to 20 with target totals; a type whose target is 0 starts already
            // complete and is always skipped.
            maxConvention = new Dictionary<string, decimal>();
            maxConvention.Add("10", 15001);
            maxConvention.Add("11", 12219);
            maxConvention.Add("12", 250000);
            maxConvention.Add("13", 0);
            maxConvention.Add("14", 0);
            maxConvention.Add("15", 100000);
            maxConvention.Add("16", 60000);
            maxConvention.Add("17", 0);
            maxConvention.Add("18", 0);
            maxConvention.Add("19", 0);
            maxConvention.Add("20", 7159);
            
            conventions = new Dictionary<string, decimal>();
            foreach(string key in maxConvention.Keys){
                conventions[key] = 0;
            }

            first = true;
            // Starting at 10 and advancing before use, the first record gets type 11, then 12 up
            // to 20, then it wraps to 10.
            i=10;
            while (first)
            {
                foreach (RPSS r in rpssL)
                {
                    string s = r.NumsejourHAD + ";";
                    if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                    i = (i ==20) ? 10 : i + 1;
                    //montant > 0 pour commencer
                    decimal montant = (Convert.ToDecimal(rnd.Next(100, 200) + "." + rnd.Next(0, 200), System.Globalization.CultureInfo.InvariantCulture));
                    if (conventions[i.ToString()] == maxConvention[i.ToString()])
                    { continue; }
                    if (conventions[i.ToString()] + montant > maxConvention[i.ToString()])
                    { montant = maxConvention[i.ToString()] - conventions[i.ToString()]; } 
                    conventions[i.ToString()] += montant;
                    // to depends on the type: 10 to 16 draw 1, 2 or 3, 17 and 18 give 4, 19 and 20
                    // give 11; the initial 10 is never kept because every type falls in one of
                    // these ranges.
                    int to=10;
                    if (i>=10 && i<=16)
                    { to = rnd.Next(1,4); }
                    else if(i>=17 && i<=18)
                    {to=4;}
                    else if (i>=19 && i<=20)
                    { to=11; }
                    // A coefficient from 0 to 98 is written only when to is 2 or 3; otherwise the
                    // last field stays empty.
                    string coeff = rnd.Next(0, 99).ToString();
                    if (to < 2 || to>3)
                    { coeff = ""; }
                    // The act date is the stay's entry date, lifted to 1 January only when to is
                    // below 10, so types 19 and 20 (to 11) keep a previous-year date.
                    DateTime dateA = r.DateEntreeSejour;
                    if (to < 10 && r.DateEntreeSejour < _datMin)
                    { dateA = _datMin; }
                    // montant.ToString() uses the current culture, so the decimal separator
                    // written here depends on the machine's settings.
                    s += i + ";" + montant.ToString() + ";" + dateA.ToString("ddMMyyyy") + ";" + to + ";" + coeff;

                    fileOut3.WriteLine(s);
                }
                // deja stays true only if every key, zero-target ones included, has reached its
                // target; the outer loop stops after the first pass where that holds.
                bool deja = true;
                foreach (string key in maxConvention.Keys)
                {
                    deja = deja && (conventions[key] == maxConvention[key]);
                }
                first = !deja;
 
            }
            fileOut3.Close();
            #endregion

            #region disc F - Journées SP3F3 bis simplifié
            StreamWriter fileOut4bis = new StreamWriter(dirpath + "fic4bis.txt", false, Encoding.Default);
            int count4bis =0;
              
            // A single pass with no quota: each of the first records gets a fixed line with 30
            // days and niveau 923902012.
            foreach (RPSS r in rpssL)
            {
                count4bis++;
                string s = r.NumsejourHAD + ";";
                if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                string nbjour = "30";
                string niveau = "923902012";
                s += DateFormat(CalcDateFin(r)) + ";" + niveau + ";" + nbjour;
                fileOut4bis.WriteLine(s);
                // The check follows the write, so the 100th record is still written before the
                // loop stops.
                if (count4bis==100) break;
            }
            fileOut4bis.Close();
            #endregion

            #region disc F - Journées SP3F4
            //niveau d'équipement f4=>SC2
            Dictionary<string, int> unitSum = new Dictionary<string, int>();
            // unitSum is the total day count each unit code must reach; unitMax below is the
            // number of lines over which that total is spread.
            unitSum.Add("92390231", 1047185);
            unitSum.Add("92390241", 863620);

            Dictionary<string, int> unitMax = new Dictionary<string, int>();
            unitMax.Add("92390231", 17947);
            unitMax.Add("92390241", 11740);
            //pour eviter dupliquer disc et erreur code de service

            string cur = "92390231";
            StreamWriter fileOut5 = new StreamWriter(dirpath + "fic5.txt", false, Encoding.Default);
            
            Dictionary<string, int> units = new Dictionary<string, int>();
            foreach(string key in unitSum.Keys){
                units[key] = 0;
            }
            
            Dictionary<string, int> unitUsed = new Dictionary<string, int>();
            foreach (string key in unitSum.Keys)
            {
                unitUsed[key] = 0;
            }

            first = true;
            while (first)
            {
                foreach(RPSS r in rpssL){
                    string s = r.NumsejourHAD + ";";
                    if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                    // cur is flipped before use, so starting from 92390231 the first record gets
                    // 92390241 and records alternate between the two codes.
                    if (cur == "92390231") { cur = "92390241"; }
                    else if (cur == "92390241") { cur = "92390231"; }
                    int j = 0;
                    // Ordinary lines carry 29 to 38 days for 92390231 and 25 to 30 for 92390241.
                    if (cur == "92390231") { j = rnd.Next(29, 39); }
                    if (cur == "92390241") {  j = rnd.Next(25, 31); }
 
                    // A code whose total is reached is skipped without a line. On its unitMax-th
                    // line the day count becomes the whole remainder so the total lands exactly on
                    // unitSum: for 92390231, 17946 lines averaging about 33.5 days give roughly
                    // 601000, so the last line carries about 446000.
                    if (units[cur] != unitSum[cur])
                    {
                        if (unitUsed[cur] + 1 == unitMax[cur])
                        { j = unitSum[cur] - units[cur]; }
                        units[cur] += j;
                        unitUsed[cur] = unitUsed[cur] + 1;
                        s += DateFormat(CalcDateFin(r)) + ";" + cur + ";" + j;

                        fileOut5.WriteLine(s);
                    }
                }
                bool deja = true;
                foreach (string key in unitSum.Keys) {
                    deja = deja && (units[key] == unitSum[key]);
                }
                first = !deja;
            }
            fileOut5.Close();
            #endregion

            #region disc F - Journées SC1F1 et SC1F2
            
            StreamWriter fileOut6 = new StreamWriter(dirpath + "fic6_sc1.txt", false, Encoding.Default);
            // Each record is paired with the next line of this semicolon-separated file and fields
            // 3 and 4 of that line are copied, so every source line needs at least five fields.
            StreamReader og5 = new StreamReader(@"S:\ENCC\Recette Logiciels Campagne 2011\HAD\Jeux de données\Construction des jeux de données\ex OQN\470009358.2010.12.enchad.sejlib2", Encoding.Default);
            String line5 = "";
            string[] l5f = null;
            first = true;
            // When the records run out before the file does, the outer loop restarts from the
            // first record; it ends as soon as ReadLine returns null.
            while (first)
            {
                foreach (RPSS r in rpssL)
                {
                    line5 = og5.ReadLine();
                    // The break leaves the pass at once, so no record is written without a source
                    // line.
                    if (line5 == null) { first = false; break; }
                    l5f = line5.Split(';');
                    string s = r.NumsejourHAD + ";";
                    if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                    s += DateFormat(CalcDateFin(r)) + ";";
                    s += l5f[3] + ";" + l5f[4];
                    fileOut6.WriteLine(s);
                }
                if (line5 == null) { first = false; }
            }
            og5.Close();
            fileOut6.Close();
            #endregion

        }




        public void CreerFichiersTEST2011_DGF()
        {
            #region initialiser
            // With FC_admin false the files go into Ident_num_sej, fic0 is not written, and every
            // identifier is the raw NumsejourHAD.
            Boolean FC_admin = false;

            //fihcier dans un repertoire par établissement
            string dirpath = @"D:\Projets\Encc\had\Tests aramis 2011\" + Etat.EtabEnCours.FINESS + @"\";

            if (FC_admin)
            { dirpath += @"Ident_num_Admin\"; }
            else
            { dirpath += @"Ident_num_sej\"; }
            if (!Directory.Exists(dirpath))
            {
                Directory.CreateDirectory(dirpath);
            }

            #region services
            RPSSSrv rpsss = new RPSSSrv();
            SaSrv saS = new SaSrv();
            List<RPSS> rpssL = rpsss.ObtenirTousRpss();
            List<SA> saL = saS.RecupererTouteSA();
            List<SA> saPsyL = saS.RecupererSAParType(TypeSA.SP2);
            List<SA> saUMeL = saS.RecupererSAParType(TypeSA.SP3);
            List<SA> saRsfL = saS.RecupererSAParType(TypeSA.Soins);
            Random rnd = new Random();
            #endregion
            #endregion

            #region identifiant numsejHAD établissement (disc G cfts neomed)
            if (FC_admin)
            {
                StreamWriter fileOut0 = new StreamWriter(dirpath + "fic0.txt", false, Encoding.Default);
                foreach (RPSS r in rpssL)
                {
                    string s = r.NumsejourHAD + ";" + (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";";
                    fileOut0.WriteLine(s);
                }
                fileOut0.Close();
            }
            #endregion

            #region disc A - SP1 - Conventions
            //nb conventions totales
            Dictionary<string, decimal> maxConvention = new Dictionary<string, decimal>();
            // Same convention-amount scheme as the OQN method, with smaller targets.
            maxConvention.Add("1", 200);
            maxConvention.Add("2", 2000);
            maxConvention.Add("3", 3000);
            Dictionary<string, decimal> conventions = new Dictionary<string, decimal>();
            conventions.Add("1", 0);
            conventions.Add("2", 0);
            conventions.Add("3", 0);

            StreamWriter fileOut1 = new StreamWriter(dirpath + "fic1.txt", false, Encoding.Default);
            bool first = true;
            int i = 1;
            while (first)
            {
                foreach (RPSS r in rpssL)
                {
                    string s = r.NumsejourHAD + ";";
                    if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                    i = (i == 3) ? 1 : i + 1;
                    //montant > 0 pour commencer
                    decimal montant = (Convert.ToDecimal(rnd.Next(10, 99) + "." + rnd.Next(0, 200), System.Globalization.CultureInfo.InvariantCulture));
                    if (conventions[i.ToString()] == maxConvention[i.ToString()])
                    { continue; }
                    if (conventions[i.ToString()] + montant > maxConvention[i.ToString()])
                    { montant = maxConvention[i.ToString()] - conventions[i.ToString()]; }
                    conventions[i.ToString()] += montant;
                    s += i + ";" + DateFormat(r.DateEntreeSejour) + ";" + DateFormat(CalcDateFin(r)) + ";";
                    //exceptionnel
                    s += rnd.Next(1, 4) + ";";
                    //type convention
                    s += montant.ToString();

                    fileOut1.WriteLine(s);
                }
                if (conventions["1"] == maxConvention["1"]
                && conventions["2"] == maxConvention["2"]
                && conventions["3"] == maxConvention["3"])
                { first = false; }
            }
            fileOut1.Close();
            #endregion

            #region disc F - Journées SP3F1 - Comptage
            StreamWriter fileOut2 = new StreamWriter(dirpath + "fic2.txt", false, Encoding.Default);
            //initialiser max de jour/type
            Dictionary<string, int> maxTypeConventionJour = new Dictionary<string, int>();
            // Targets here are day counts per convention type rather than amounts.
            maxTypeConventionJour.Add("1", 300);
            maxTypeConventionJour.Add("2", 200);
            maxTypeConventionJour.Add("3", 100);
            Dictionary<string, int> jourConvention = new Dictionary<string, int>();
            jourConvention.Add("1", 0);
            jourConvention.Add("2", 0);
            jourConvention.Add("3", 0);

            //parcourir les sejours
            first = true;
            i = 1;
            while (first)
            {
                foreach (RPSS r in rpssL)
                {
                    string s = r.NumsejourHAD + ";";
                    if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                    i = (i == 3) ? 1 : i + 1;
                    DateTime dd = r.DateEntreeSejour;
                    DateTime df = CalcDateFin(r);
                    TimeSpan diffFromDates = df - dd;
                    // The day count includes both ends: entry day d and end day d+2 give 3 days;
                    // CalcDateFin returns the entry date when it finds no usable end, which gives
                    // 1.
                    int nbjouruse = diffFromDates.Days + 1;//!!par defaut tjs 1 ti
                    if(jourConvention[i.ToString()] != maxTypeConventionJour[i.ToString()])
                    {
                        // When a stay would overshoot, both the count and the printed end date are
                        // shrunk: target 300, 298 used and a 5-day stay give 2 days with the end
                        // at entry plus 1.
                        if(jourConvention[i.ToString()] + nbjouruse > maxTypeConventionJour[i.ToString()])
                        {
                            nbjouruse = maxTypeConventionJour[i.ToString()] - jourConvention[i.ToString()];
                            df = dd.AddDays(nbjouruse - 1);
                        }
                        jourConvention[i.ToString()] += nbjouruse;
                        s += i + ";" + DateFormat(dd) + ";" + DateFormat(df) + ";";
                        // The last field is 1 or 2.
                        s += rnd.Next(1, 3);
                       
                        fileOut2.WriteLine(s);
                    }
                }
                if (jourConvention["1"] == maxTypeConventionJour["1"]
                && jourConvention["2"] == maxTypeConventionJour["2"]
                && jourConvention["3"] == maxTypeConventionJour["3"])
                { first = false; }
            }
            fileOut2.Close();
            #endregion

            #region disc E - Actes SC3
            StreamWriter fileOut3 = new StreamWriter(dirpath + "fic3.txt", false, Encoding.Default);

            maxConvention = new Dictionary<string, decimal>();
            // Act targets for this method; only types 13 and 19 have a zero target here and are
            // skipped from the start.
            maxConvention.Add("10", 14691);
            maxConvention.Add("11", 11239);
            maxConvention.Add("12", 106463);
            maxConvention.Add("13", 0);
            maxConvention.Add("14", 42480);
            maxConvention.Add("15", 100);
            maxConvention.Add("16", 90550);
            maxConvention.Add("17", 45093);
            maxConvention.Add("18", 2609);
            maxConvention.Add("19", 0);
            maxConvention.Add("20", 44099);

            conventions = new Dictionary<string, decimal>();
            foreach (string key in maxConvention.Keys)
            {
                conventions[key] = 0;
            }

            first = true;
            i = 10;
            while (first)
            {
                foreach (RPSS r in rpssL)
                {
                    string s = r.NumsejourHAD + ";";
                    if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                    i = (i == 20) ? 10 : i + 1;
                    //montant > 0 pour commencer
                    decimal montant = (Convert.ToDecimal(rnd.Next(100, 200) + "." + rnd.Next(0, 200), System.Globalization.CultureInfo.InvariantCulture));
                    if (conventions[i.ToString()] == maxConvention[i.ToString()])
                    { continue; }
                    if (conventions[i.ToString()] + montant > maxConvention[i.ToString()])
                    { montant = maxConvention[i.ToString()] - conventions[i.ToString()]; }
                    conventions[i.ToString()] += montant;
                    int to = 10;
                    if (i >= 10 && i <= 16)
                    { to = rnd.Next(1, 4); }
                    else if (i >= 17 && i <= 18)
                    { to = 4; }
                    else if (i >= 19 && i <= 20)
                    { to = 11; }
                    string coeff = rnd.Next(0, 99).ToString();
                    if (to < 2 || to > 3)
                    { coeff = ""; }
                    DateTime dateA = r.DateEntreeSejour;
                    if (to < 10 && r.DateEntreeSejour < _datMin)
                    { dateA = _datMin; }
                    s += i + ";" + montant.ToString() + ";" + dateA.ToString("ddMMyyyy") + ";" + to + ";" + coeff;

                    fileOut3.WriteLine(s);
                }
                bool deja = true;
                foreach (string key in maxConvention.Keys)
                {
                    deja = deja && (conventions[key] == maxConvention[key]);
                }
                first = !deja;

            }
            fileOut3.Close();
            #endregion

            #region disc F - Journées SP3F3 bis simplifié
            StreamWriter fileOut4bis = new StreamWriter(dirpath + "fic4bis.txt", false, Encoding.Default);
            int count4bis = 0;

            foreach (RPSS r in rpssL)
            {
                count4bis++;
                string s = r.NumsejourHAD + ";";
                if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                string nbjour = "30";
                string niveau = "923902012";
                s += DateFormat(CalcDateFin(r)) + ";" + niveau + ";" + nbjour;
                fileOut4bis.WriteLine(s);
                if (count4bis == 100) break;
            }
            fileOut4bis.Close();

            #endregion

            #region disc F - Journées SP3F4 - Niveau Equipement
            //niveau d'équipement f4=>SC2
            Dictionary<string, int> unitSum = new Dictionary<string, int>();
            // Three unit codes here; 923902011 always takes 30 days per line, so on its 30th line
            // the remainder is exactly 30 and its 900 total is reached without an uneven last
            // line.
            unitSum.Add("923902011", 900);
            unitSum.Add("92390231", 75875);
            unitSum.Add("92390241", 55032);

            Dictionary<string, int> unitMax = new Dictionary<string, int>();
            unitMax.Add("923902011", 30);
            unitMax.Add("92390231", 2261);
            unitMax.Add("92390241", 1948);
            //pour eviter dupliquer disc et erreur code de service

            string cur = "923902011";
            StreamWriter fileOut5 = new StreamWriter(dirpath + "fic5.txt", false, Encoding.Default);

            Dictionary<string, int> units = new Dictionary<string, int>();
            foreach (string key in unitSum.Keys)
            {
                units[key] = 0;
            }

            Dictionary<string, int> unitUsed = new Dictionary<string, int>();
            foreach (string key in unitSum.Keys)
            {
                unitUsed[key] = 0;
            }

            first = true;
            while (first)
            {
                foreach (RPSS r in rpssL)
                {
                    string s = r.NumsejourHAD + ";";
                    if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                    // cur rotates through 92390231, 92390241 and 923902011 in that order, the
                    // first record getting 92390231.
                    if (cur == "923902011") { cur = "92390231"; }
                    else if (cur == "92390231") { cur = "92390241"; }
                    else if (cur == "92390241") { cur = "923902011"; } 
                    int j = 0;
                    if (cur == "923902011") { j = 30; }
                    if (cur == "92390231") { j = rnd.Next(29, 39); }
                    if (cur == "92390241") { j = rnd.Next(25, 31); }

                    if (units[cur] != unitSum[cur])
                    {
                        if (unitUsed[cur] + 1 == unitMax[cur])
                        { j = unitSum[cur] - units[cur]; }
                        units[cur] += j;
                        unitUsed[cur] = unitUsed[cur] + 1;
                        s += DateFormat(CalcDateFin(r)) + ";" + cur + ";" + j;

                        fileOut5.WriteLine(s);
                    }
                }
                bool deja = true;
                foreach (string key in unitSum.Keys)
                {
                    deja = deja && (units[key] == unitSum[key]);
                }
                first = !deja;
            }
            fileOut5.Close();
            #endregion

            #region disc F - Journées SC1F1 et SC1F2
            StreamWriter fileOut6 = new StreamWriter(dirpath + "fic6_sc2.txt", false, Encoding.Default);
            // This source file supplies fields 3, 4 and 5, so each of its lines needs at least six
            // fields.
            StreamReader og5 = new StreamReader(@"D:\Projets\Encc\had\Tests aramis 2011\030780118.2010.12.enchad.sejlib2", Encoding.Default);
            String line5 = "";
            string[] l5f = null;
            first = true;
            while (first)
            {
                foreach (RPSS r in rpssL)
                {
                    line5 = og5.ReadLine();
                    if (line5 == null) { first = false; break; }
                    l5f = line5.Split(';');
                    string s = r.NumsejourHAD + ";";
                    if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                    s += DateFormat(CalcDateFin(r)) + ";";
                    s += l5f[3] + ";" + l5f[4] + ";" + l5f[5];
                    fileOut6.WriteLine(s);
                }
                if (line5 == null) { first = false; }
            }
            og5.Close();
            fileOut6.Close();
            #endregion

            #region disc G - Num sej cfts entrants
            StreamWriter fileOut7 = new StreamWriter(dirpath + "fic7.txt", false, Encoding.Default);
            // Targets are line counts per type: 120 lines of type 1 and 80 of type 2.
            Dictionary<string, int> maxTypeCfts = new Dictionary<string, int>();
            maxTypeCfts.Add("1", 120);
            maxTypeCfts.Add("2", 80);
            Dictionary<String, int> cftsG = new Dictionary<string, int>();
            foreach (string key in maxTypeCfts.Keys)
            {
                cftsG[key] = 0;
            }

            first = true;
            i = 1;
            while (first)
            {
                // num is reset at the start of each pass and holds the previous record's stay
                // number, so adjacent records sharing a NumsejourHAD produce one line; records of
                // the same stay that are not adjacent are not merged.
                string num = "";
                foreach (RPSS r in rpssL)
                {
                    if (r.NumsejourHAD == num) { continue; }
                    num = r.NumsejourHAD;
                    string s = r.NumsejourHAD + ";";
                    if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                    // i alternates 2, 1, 2 and so on, and advances only for records that are not
                    // skipped.
                    i = (i == 2) ? 1 : i + 1;
                    // num_cfts ranges from 10 to 119; each written line adds one to its type's
                    // count whatever num_cfts is.
                    int num_cfts = rnd.Next(10, 120);
                    
                    if (cftsG[i.ToString()] != maxTypeCfts[i.ToString()])
                    {
                        cftsG[i.ToString()] += 1;//ds 1 de mes nums on pourra avoir N cfts
                        s += num_cfts + ";" + i;

                        fileOut7.WriteLine(s);
                    }
                }
                bool deja = true;
                foreach (string key in maxTypeCfts.Keys)
                {
                    deja = deja && (cftsG[key] == maxTypeCfts[key]);
                }
                first = !deja;
            }
            fileOut7.Close();
            #endregion

            #region disc G - Num sej motif sortie
            StreamWriter fileOut8 = new StreamWriter(dirpath + "fic8.txt", false, Encoding.Default);
            // 100000 is the total motif value to spread; each line draws 100 to 499 and the last
            // one is trimmed to the remainder, e.g. total 99800 and a draw of 350 give 200.
            int maxMotifSej = 100000;
            int motifSej = 0;

            first = true;
            while (first)
            {
                foreach (RPSS r in rpssL)
                {
                    string s = r.NumsejourHAD + ";";
                    if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                    string motif = "9221235";
                    int val_motif = rnd.Next(100, 500);

                    // Once the total is reached the pass stops at once, and the check after the
                    // loop ends the outer loop.
                    if (motifSej >= maxMotifSej){break;}

                    if (motifSej + val_motif > maxMotifSej)
                    { val_motif = maxMotifSej - motifSej; }

                    motifSej += val_motif;
                    s += motif + ";" + val_motif + ";" + DateFormat(CalcDateFin(r));

                    fileOut8.WriteLine(s);
                }
                if (motifSej >= maxMotifSej)
                {first = false;}
            }
            fileOut8.Close();
            #endregion
        }

        #region Divers
        public void CreerFichiersTEST()
        {
            #region initialiser
            // With FC_admin false this method writes straight into the FINESS folder; unlike the
            // two methods above, it adds no Ident_num_sej subfolder.
            Boolean FC_admin = false;

            //fihcier dans un repertoire par établissement
            string dirpath = @"D:\Projets\Encc\had\Tests aramis 2011\" + Etat.EtabEnCours.FINESS + @"\";

            if (FC_admin)
            { dirpath += @"Ident_num_Admin\"; }

            #region services
            RPSSSrv rpsss = new RPSSSrv();
            SaSrv saS = new SaSrv();
            List<RPSS> rpssL = rpsss.ObtenirTousRpss();
            List<SA> saL = saS.RecupererTouteSA();
            List<SA> saPsyL = saS.RecupererSAParType(TypeSA.SP2);
            List<SA> saUMeL = saS.RecupererSAParType(TypeSA.SP3);
            List<SA> saRsfL = saS.RecupererSAParType(TypeSA.Soins);
            List<SA> SA92390201L = new List<SA>();
            foreach (SA s in saL)
            { if (s.Numero.StartsWith("92390201")) { SA92390201L.Add(s); } }
            Random rnd = new Random();
            #endregion

            #endregion

            #region identifiant numsejHAD établissement
            if (!Directory.Exists(dirpath))
                {
                    Directory.CreateDirectory(dirpath);
                }
            if (FC_admin)
            {
                StreamWriter fileOut0 = new StreamWriter(dirpath + "fic0.txt", false, Encoding.Default);
                foreach (RPSS r in rpssL)
                {
                    string s = r.NumsejourHAD + ";" + (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";";
                    fileOut0.WriteLine(s);
                }
                fileOut0.Close();
            }
            #endregion

            #region disc A - FichierA
            //ACTE SP1 et SP3--F1
            StreamWriter fileOut1 = new StreamWriter(dirpath + "fic1.txt", false, Encoding.Default);
            // fic1 and fic2 are written in step, one line each per record, sharing the prefix:
            // identifier, type 1 to 3, entry date, end date.
            StreamWriter fileOut2 = new StreamWriter(dirpath + "fic2.txt", false, Encoding.Default);
            foreach (RPSS r in rpssL)
            {
                string l2j = r.NumsejourHAD + ";";
                if (FC_admin){l2j = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";";}
                l2j += rnd.Next(1, 4) + ";";
                l2j += DateFormat(r.DateEntreeSejour) + ";" + DateFormat(CalcDateFin(r)) + ";";
                // l2j2 takes the shared prefix before fic1's extra fields are appended, and
                // strings are immutable, so later changes to l2j do not reach it; fic2 then adds 1
                // or 2, and fic1 adds 1 to 3 and an amount.
                string l2j2 = l2j;
                l2j2 += rnd.Next(1, 3);
                // The amount stays text built from two integers, e.g. 7 and 150 give "7.150", so
                // it always carries a dot whatever the culture.
                l2j += rnd.Next(1, 4) + ";" + rnd.Next(0, 99) + "." + rnd.Next(0, 200);

                fileOut1.WriteLine(l2j);
                fileOut2.WriteLine(l2j2);
            }
            fileOut1.Close();
            fileOut2.Close();
            
            //SP3--E ACTE CODABLE
            StreamWriter fileOut3 = new StreamWriter(dirpath + "fic3.txt", false, Encoding.Default);
            foreach(RPSS r in rpssL){
                string s = r.NumsejourHAD + ";";
                if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                // With no quota, each record gets a random act type from 10 to 20; to and coeff
                // follow the same ranges as in the quota methods.
                int i = rnd.Next(10, 21);
                int to=10;
                string montant = rnd.Next(0, 99) + "." + rnd.Next(0, 200);
                if (i>=10 && i<=16)
                { to = rnd.Next(1,4); }
                else if(i>=17 && i<=18)
                {to=4;}
                else if(i>=19 && i<=20)
                { to=11; }
                 string coeff = rnd.Next(0, 99).ToString();
                 if (to<2 || to>3)
                 { coeff = ""; }
                 DateTime dateA = r.DateEntreeSejour;
                 if (to < 10 && r.DateEntreeSejour < _datMin)
                 { dateA = _datMin; }
                s+= i + ";" + montant + ";" + dateA.ToString("ddMMyyyy")+     ";" + to + ";" + coeff;

                fileOut3.WriteLine(s);
            }
            fileOut3.Close();
            #endregion

            #region disc F
            //SP2 - F3 -- FichierF Sp2--FF3
            StreamWriter fileOut4 = new StreamWriter(dirpath + "fic4.txt", false, Encoding.Default);
            foreach (RPSS r in rpssL)
            {
                string s = r.NumsejourHAD + ";";
                if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                int nbjour = rnd.Next(30, 32);
                // type is picked from 1, 2, 3 and 9, and the coefficient is blank for 1 and 9;
                // every type is below 10, so a previous-year entry date is always lifted to 1
                // January.
                int type = new int[] { 1, 2, 3, 9 }[rnd.Next(0, 4)];
                string montant = rnd.Next(0, 99) + "." + rnd.Next(0, 200);
                string coeff = rnd.Next(0, 99).ToString();
                if (type == 1 || type == 9)
                { coeff = ""; }
                DateTime dateA = r.DateEntreeSejour;
                if (type < 10 && r.DateEntreeSejour < _datMin)
                { dateA = _datMin; }
                s += nbjour + ";" + montant + ";" + dateA.ToString("ddMMyyyy") + ";" + type + ";" + coeff;

                fileOut4.WriteLine(s);
            }
            fileOut4.Close();

            //SP3 - F4 -- FichierF Sp2--FF4
            StreamWriter fileOut5 = new StreamWriter(dirpath + "fic5.txt", false, Encoding.Default);
            foreach (RPSS r in rpssL)
            {
                string s = r.NumsejourHAD + ";";
                if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                // The unit number is drawn from the SP2-type SA list, which must hold at least one
                // entry: rnd.Next(0, 0) returns 0 and indexing an empty list throws.
                string uma = saPsyL[rnd.Next(0, saPsyL.Count)].Numero;
                string nb = rnd.Next(0, 99).ToString();
                s += DateFormat(r.DateEntreeSejour) + ";" + uma + ";" + nb;
                fileOut5.WriteLine(s);
            }
            fileOut5.Close();
            #endregion

            #region disc E
            //SP3/E2 -- FichierE Sp3 E2
            StreamWriter fileOut6 = new StreamWriter(dirpath + "fic6 sc1.txt", false, Encoding.Default);
            // The sc2 file repeats each sc1 line with one further random amount appended.
            StreamWriter fileOut6e = new StreamWriter(dirpath + "fic6 sc2.txt", false, Encoding.Default);
            foreach (RPSS r in rpssL)
            {
                string s = r.NumsejourHAD + ";";
                if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                // Drawn from the SP3-type SA list, which likewise must not be empty.
                string fo = saUMeL[rnd.Next(0, saUMeL.Count)].Numero;
                string mtt = rnd.Next(0, 99) + "." + rnd.Next(0, 200);
                s += DateFormat(r.DateEntreeSejour) + ";" + fo + ";" + mtt;
                fileOut6.WriteLine(s);
                fileOut6e.WriteLine(s + ";" + rnd.Next(0, 99) + "." + rnd.Next(0, 200));
            }
            fileOut6.Close();
            fileOut6e.Close();
            #endregion

            #region disc G
            StreamWriter fileOut7 = new StreamWriter(dirpath + "fic7.txt", false, Encoding.Default);
            foreach (RPSS r in rpssL)
            {
                string s = r.NumsejourHAD + ";";
                if (FC_admin) { s = (Convert.ToInt32(r.NumsejourHAD) + 1000000000) + ";"; }
                // Two random fields: a count from 0 to 14 and a type of 1 or 2.
                s += rnd.Next(0, 15) + ";" + rnd.Next(1, 3);
                fileOut7.WriteLine(s);
            }
            fileOut7.Close();
            #endregion
        }
        #endregion
        #region Atili

        private string DateFormat(DateTime date)
        {
            // Dates on or before 1 January of the current year print as that day, so a
            // previous-year date gives 0101 followed by the current year; later dates print as
            // they are in ddMMyyyy.
            if(date>_datMin)
            { return date.ToString("ddMMyyyy"); }
            return _datMin.ToString("ddMMyyyy");
        }

        /// <summary>
        /// Returns a pseudo end date: the entry date when the exit date is unset (default
        /// DateTime); otherwise entry plus 1 to 9 days if that is not past the exit date, else the
        /// entry date. Example: entry day d and exit d+5, a draw of 7 gives d+7, past the exit, so
        /// d is returned, while a draw of 4 gives d+4.
        /// </summary>
        private DateTime CalcDateFin(RPSS r)
        {
            if (r.DateSortieSejour == default(DateTime))
            { return r.DateEntreeSejour; }
                int nbjr = _randomNbJour.Next(1,10);
                DateTime df = r.DateEntreeSejour.AddDays(nbjr);
                if (df <= r.DateSortieSejour)
                { return df; }
                return r.DateEntreeSejour;
        }

        public void CreerFichierRSF()
        {
            // Paths and FINESS are fixed, and both output files are overwritten on each run.
            string dirpath = @"S:\ENCC\Recette Logiciels Campagne 2011\HAD\Jeux de données\ARAMIS\TEst_JC\992156026_OQN\Entrée\Nouveau dossier\";
                StreamWriter fileOut1 = new StreamWriter(dirpath + "992156026.RFS.txt", false, Encoding.Default);
                StreamWriter fileOut2 = new StreamWriter(dirpath + "992156026.RPSS.txt", false, Encoding.Default);
                
                StreamReader og5 = null;

                string finess = "992156026";
                try
                {
                og5 = new StreamReader(dirpath + "992156026.2011.0.rpss.txt", Encoding.Default);
                String line5 = "";
                // cpt is incremented before use, so the first line gets 999000001, written as nine
                // digits.
                int cpt = 999000000;
                while ((line5 = og5.ReadLine()) != null)
                {
                    cpt++;
                    // The input is fixed-width: characters 0 to 49 are kept, 50 to 60 are replaced
                    // by the counter plus "1 " (eleven characters), and the rest from 61 is
                    // copied, so the line length is preserved; every line must be at least 178
                    // characters or a Substring call throws.
                    string rpssch = line5.Substring(0, 50);
                    rpssch += cpt.ToString("000000000")+"1 ";
                    rpssch += line5.Substring(61, line5.Length - 61);

                    fileOut2.WriteLine(rpssch);

                    // Each RFS line carries the same counter as its rewritten RPSS line, and
                    // copies characters 41 to 49 plus two 8-character fields at 162 and 170 from
                    // the input, between fixed literals.
                    string rfs = "A"+finess+finess+"1";
                    rfs += line5.Substring(41, 9);
                    rfs += "1470019920851751000";
                    rfs += cpt.ToString("000000000");
                    rfs += "110004 01090319951";
                    rfs += line5.Substring(162, 8);
                    rfs += line5.Substring(170, 8);
                    rfs += "00251353002513530000000000000000000000000000000000000000002513539";
                    fileOut1.WriteLine(rfs);
                }
                }
                finally
                {
                    // The finally block closes both writers and the reader even when a short line
                    // throws inside the loop.
                    if (fileOut1 != null)
                    {
                        fileOut1.Close();
                    }
                    if (fileOut2 != null)
                    {
                        fileOut2.Close();
                    }
                    if (og5 != null)
                    {
                        og5.Close();
                    }
                }
        }
        #endregion
    }
}
