/*
 * Reads connection definitions from an XML file and returns those that use a given protocol. The
 * constructor only checks that the file exists and stores its path. Each GetConexionesMsp call
 * reloads the file, walks the children of the Conexiones element under the root's
 * LocalMachine/Software chain, and copies the tag name and child values of each matching element
 * into a new HgConexionMsp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace HgComun.ConexionesMsp
{
    public class HgConexionMsp
    {
        public string Nombre { get; set; }
        public string TipoDeAcceso { get; set; }
        public string Servidor { get; set; }
        public string Protocolo { get; set; }
        public string DirectorioDatos { get; set; }

        public HgConexionMsp() { }
    }

    public class HgConexionesMsp
    {
        private string _filePath;

        public HgConexionesMsp(string filePath)
        {
            // Fails early with FileNotFoundException; the file is not read until GetConexionesMsp.
            if (!File.Exists(filePath))
            {
                throw new System.IO.FileNotFoundException("No se encontró el archivo de datos de aplicación Microsip" 
                    + " (" + filePath + ")\nConsulte a su distribuidor.");
            }
            _filePath = filePath;
        }

        public List<HgConexionMsp> GetConexionesMsp(string protocolo)
        {
            List<HgConexionMsp> resultado = new List<HgConexionMsp>();
            HgConexionMsp conexion;
            XDocument connections = XDocument.Load(_filePath);
            // If any element in this chain is missing, Element returns null and the next call
            // throws NullReferenceException; each direct child of Conexiones is one connection.
            var nodes = connections.Root.Element("LocalMachine").Element("Software").Element("Microsip")
                .Element("Conexiones").Elements();

            foreach (var node in nodes)
            {
                // The comparison is exact and case-sensitive, and a child without a Protocolo
                // element throws here.
                if (node.Element("Protocolo").Value == protocolo)
                {
                    conexion = new HgConexionMsp();
                    // The connection name is the element's own tag, not a child value.
                    conexion.Nombre = node.Name.ToString();
                    conexion.TipoDeAcceso = node.Element("Tipo_de_acceso").Value;
                    conexion.Servidor = node.Element("Nombre_del_servidor").Value;
                    // An empty server falls back to localhost, e.g. an empty Nombre_del_servidor
                    // gives "localhost".
                    if (String.IsNullOrEmpty(conexion.Servidor))
                        conexion.Servidor = "localhost";
                    conexion.Protocolo = node.Element("Protocolo").Value;
                    conexion.DirectorioDatos = node.Element("Directorio_de_datos").Value;

                    resultado.Add(conexion);
                }
            }
            return resultado;
        }
    }
}
