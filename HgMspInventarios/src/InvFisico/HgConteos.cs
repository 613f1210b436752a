/*
 * Gathers the XML count files from one data directory, merges them into a single DataSetConteo,
 * fills in missing article ids by key and sums the counts per article into consolidated entries.
 * GetConteosAgrupados drives the flow: GetListaArchivos supplies the paths, ReadXml appends each
 * file's rows, and VerificarNoExistentes must run before rows still at ArtId 0 are reported as
 * unknown. The two delete methods clear that same directory afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace HgMspInventarios.InvFisico
{
    public class HgConteos
    {
        private string _pathConteoDir;

        public HgConteos(string pAppDirData)
        {
            _pathConteoDir = pAppDirData;
        }

        /// <summary>
        /// Keys are full paths and values are bare file names, so keys never collide; with no .xml
        /// files the dictionary comes back empty.
        /// </summary>
        public Dictionary<string, string> GetListaArchivos()
        {
            Dictionary<string, string> listaArchivos;

            listaArchivos = new Dictionary<string, string>();
            string[] archivos;

            archivos = Directory.GetFiles(_pathConteoDir, "*.xml");
            if (archivos.Length == 0)
            {
                return listaArchivos;
            }

            foreach (string archivo in archivos)
            {
                listaArchivos.Add(archivo, Path.GetFileName(archivo));
            }

            return listaArchivos;
        }


        /// <summary>
        /// Rows with ArtId 0 are looked up by ArtClave in the "empresa" database; a row keeps 0
        /// when the lookup returns Id 0.
        /// </summary>
        private void VerificarNoExistentes(DataSetConteo dtstConteos)
        {
            foreach (DataSetConteo.ConteoRow renglon in dtstConteos.Conteo.AsEnumerable().Where(renglon => renglon.ArtId == 0))
            {
                HgPersArticulo nArticulo = new HgPersArticulo(HgComun.ConexionesMsp.HgSesionesBd.Instancia.GetBd("empresa"));
                var nArtEnc = nArticulo.RecuperarPorClave(renglon.ArtClave);
                if (nArtEnc.Id != 0)
                {
                    renglon.ArtId = nArtEnc.Id;
                }
            }
        }
        
        public List<HgConteoPartida> GetConteosAgrupados(out IEnumerable<string> pArticulosNoExistentes)
        {
            Dictionary<string, string> listaArchivos;
            DataSetConteo dtstConteos;
            listaArchivos = GetListaArchivos();

            //Cargando todos los archivos xml en un solo DataTable
            dtstConteos = new DataSetConteo();
            foreach (KeyValuePair<string, string> archivo in listaArchivos)
            {
                // Each ReadXml adds its rows to the same Conteo table, so counts from every file
                // end up together.
                dtstConteos.ReadXml(archivo.Key);
            }
            VerificarNoExistentes(dtstConteos);

            // This query is deferred: it runs when the caller enumerates it, against the dataset
            // as it is then. Each entry reads "clave, conteo, fechahora".
            pArticulosNoExistentes = dtstConteos.Conteo.AsEnumerable().Where(s => s.ArtId == 0).Select(s => string.Format("{0}, {1}, {2}", s.ArtClave, s.Conteo, s.FechaHora ));

            // Example: rows for ArtId 5 with counts 3 and 4 from two files become one entry with
            // Conteo 7, the earlier of the two timestamps, and the key and name of the first row
            // read.
            var conteos = (from c in dtstConteos.Conteo.AsEnumerable().Where(s => s.ArtId != 0)
                           group c by new { c.ArtId } into g
                           select new HgConteoPartida()
                           {
                               ArtId = g.Key.ArtId,
                               ArtClave = g.First().ArtClave,
                               ArtNombre = g.First().ArtNombre,
                               Conteo = g.Sum(x => x.Conteo),
                               FechaHora = g.Min(x => x.FechaHora),
                               Usuario = "CONSOLIDADO"
                           }).ToList();

            return conteos;
        }

        public void EliminarArchivosDeConteo()
        {
            string[] archivos;
            
            // Deletes every file in the directory, not only the .xml ones.
            archivos = Directory.GetFiles(_pathConteoDir);

            foreach (string archivo in archivos)
            {
                File.Delete(archivo);
            }
        }

        public void EliminarArchivoDeConteo(string pArchivo)
        {
            string[] archivos;
            archivos = Directory.GetFiles(_pathConteoDir);

            foreach (string archivo in archivos)
            {
                // The match is on the exact file name without its path, compared case-sensitively.
                if (Path.GetFileName(archivo) == pArchivo) {
                    File.Delete(archivo);
                }
            }
        }

    }
}
