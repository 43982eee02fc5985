/*
 * Plain record for one stay line of input file 7, as parsed and as stored.
 */
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis.Service
{
    public class Fichier7
    {
        public int Id = 0;
        public string IdentSejour = "";
        public int NbPassage = 0;
        public int NatureLDP = 0;
        public string NumSequentiel = "";
    }
}
