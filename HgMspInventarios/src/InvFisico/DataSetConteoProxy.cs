/*
 * Keeps a per-user physical count of articles in a typed DataSet saved as XML under the
 * application's Data folder. The constructor builds the file path from the application root and
 * user, then loads any saved rows. Each accepted count line is appended and the whole set is
 * written back to that file. HgConteoPartida carries one line's values into that append.
 */
using System;
using System.IO;

namespace HgMspInventarios.InvFisico
{
    public class DataSetConteoProxy
    {
        public string _xmlFile;
        public string _pathConteoFile;
        private DataSetConteo _dtstConteo;
        private string _usuario;
        private string _rutaApp;

        public DataSetConteoProxy(string pRutaApp, string pUsuario)
        {
            _usuario = pUsuario;
            _rutaApp = pRutaApp;

            _xmlFile = "Data\\" + _usuario + ".xml";
            _pathConteoFile = Path.Combine(_rutaApp, _xmlFile);

            _dtstConteo = new DataSetConteo();

            if (File.Exists(_pathConteoFile))
            {
                _dtstConteo.ReadXml(_pathConteoFile);
            }
        }

        /// <summary>
        /// Rejects an ArtId of 0 or a negative count before any row is built, while a count of
        /// exactly 0 is accepted.
        /// </summary>
        public void SetNewConteoPartida(HgConteoPartida pConteoPartida)
        {
            if (pConteoPartida.ArtId == 0)
            {
                throw new ApplicationException("No hay níngún artículo seleccionado.");
            }

            if (pConteoPartida.Conteo < 0)
            {
                throw new ApplicationException("La existencia debe de ser mayor o igual a 0.");
            }

            var conteoRow = _dtstConteo.Conteo.NewConteoRow();
            conteoRow.ArtId = pConteoPartida.ArtId;
            conteoRow.ArtClave = pConteoPartida.ArtClave;
            conteoRow.ArtNombre = pConteoPartida.ArtNombre;
            conteoRow.Conteo = pConteoPartida.Conteo;
            conteoRow.FechaHora = pConteoPartida.FechaHora;
            conteoRow.Usuario = pConteoPartida.Usuario;

            _dtstConteo.Conteo.AddConteoRow(conteoRow);

            // Rewrites the full set, including rows loaded at construction, so the file holds
            // every row added so far.
            _dtstConteo.WriteXml(_pathConteoFile);

        }
    }

    [Serializable]
    public class HgConteoPartida
    {
        public int ArtId { get; set; }
        public string ArtClave { get; set; }
        public string ArtNombre { get; set; }
        public double Conteo { get; set; }
        public System.DateTime FechaHora { get; set; }
        public string Usuario { get; set; }
    }
}
