// Remplaçant de la bibliothèque zip Atih.Outils.ZipLib.dll de l'installation Windows, indisponible ici.
// Elle confie le travail à System.IO.Compression.ZipFile.
using System.IO;
using System.IO.Compression;

namespace Quatevia.Outils.ZipLib
{
    public class QuateviaZipNetLib
    {
        /// <summary>Dossier où l'archive est décompressée.</summary>
        public string OutputFolder { get; set; }

        /// <summary>Archive à décompresser.</summary>
        public string ZipFileName { get; set; }

        /// <summary>Décompresse l'archive dans le dossier de sortie ; les fichiers présents sont remplacés.</summary>
        public void Unzip()
        {
            Directory.CreateDirectory(OutputFolder);
            using (ZipArchive archive = ZipFile.OpenRead(ZipFileName))
            {
                foreach (ZipArchiveEntry entree in archive.Entries)
                {
                    if (entree.Name.Length > 0)
                    {
                        entree.ExtractToFile(Path.Combine(OutputFolder, entree.Name), true);
                    }
                }
            }
        }
    }
}
