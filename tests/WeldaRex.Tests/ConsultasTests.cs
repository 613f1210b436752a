/*
 * Runs the persistence query classes against the company database that Bd registers, comparing
 * results with the values that database holds. Columna turns a result column into an array in row
 * order, so each comparison checks the order as well as the values.
 */
using System.Data;
using System.Linq;
using HgComun.Pers;
using HgMspInventarios;
using VelvaLin;
using Xunit;

namespace WeldaRex.Tests
{
    public class ConsultasTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the sessions are registered before every
        /// test.
        /// </summary>
        public ConsultasTests()
        {
            Bd.RegistrarSesiones();
        }

        static object[] Columna(DataTable tabla, string columna)
        {
            return tabla.Rows.Cast<DataRow>().Select(r => r[columna]).ToArray();
        }

        [Fact]
        public void ConsultasDeInventarios()
        {
            HgPersAlmacen almacenes = new HgPersAlmacen(Bd.Empresa);
            Assert.Equal(new object[] { "Almacén general", "Almacén norte" }, Columna(almacenes.GetAlmacenes(), "NOMBRE"));
            Assert.Equal("Almacén norte", ((HgBoAlmacen)almacenes.Recuperar(2)).Nombre);
            Assert.Equal(0, almacenes.Recuperar(9).Id);
            Assert.Equal(8, almacenes.GetExistenciaArtAlmacen(1, 104, System.DateTime.Today));
            // The same article reports no existence at an earlier cut-off date.
            Assert.Equal(0, almacenes.GetExistenciaArtAlmacen(1, 104, new System.DateTime(2026, 1, 9)));

            HgPersSucursal sucursales = new HgPersSucursal(Bd.Empresa);
            Assert.Equal(new object[] { "Matriz" }, Columna(sucursales.GetSucursales(), "NOMBRE"));
            // Sucursales are recovered as HgBoAlmacen objects.
            Assert.Equal("Matriz", ((HgBoAlmacen)sucursales.Recuperar(1)).Nombre);

            HgPersConceptoInv conceptos = new HgPersConceptoInv(Bd.Empresa);
            Assert.Equal(4, conceptos.GetConceptosInv().Rows.Count);
            // Looks up by the internal one-letter id; "f" resolves to concept 4, an exit ("S")
            // with automatic folio.
            HgBoConceptoInv salida = (HgBoConceptoInv)conceptos.RecuperarPorIdInterno("f");
            Assert.Equal(new object[] { 4, "S", true, "C" }, new object[] { salida.Id, salida.Naturaleza, salida.FolioAutom, salida.TipoCalculoCosto });
            Assert.Equal(0, conceptos.RecuperarPorIdInterno("Z").Id);

            HgPersArticulo articulos = new HgPersArticulo(Bd.Empresa);
            Assert.Equal("Tornillo 1/4", ((HgBoArticulo)articulos.RecuperarPorClave("7501000000103")).Nombre);
            Assert.Equal(0, articulos.RecuperarPorClave("NOEXISTE").Id);

            // Matching ignores case, and each key of a matching article is its own row, so
            // "tornillo" returns both keys of article 103.
            Assert.Equal(new object[] { "7501000000103", "TOR-14" }, Columna(new HgPersBuscadorArticulos(Bd.Empresa).Buscar("tornillo"), "CLAVE_ARTICULO"));
            Assert.Equal(new object[] { "PIN-BL19" }, Columna(new HgPersBuscadorArticulos(Bd.Empresa).Buscar("in-b"), "CLAVE_ARTICULO"));

            // Stocked articles not marked B, one row a key, with the list's price.
            DataTable baseConteo = new HgPersListasArticulos(Bd.Empresa).GetArticulosBaseConteo(42);
            // One row per key, so article 103 appears twice; the non-stockable service 105 is
            // absent. Row index 1 is article 101, priced at 150.
            Assert.Equal(new object[] { 102, 101, 104, 103, 103 }, Columna(baseConteo, "ARTICULO_ID"));
            Assert.Equal(150m, baseConteo.Rows[1]["PRECIO1"]);

            Assert.Equal("P", new HgPersRegistryEmpresa(Bd.Empresa).GetValorRegistry("METODO_COSTEO"));
            // A missing registry entry returns null.
            Assert.Null(new HgPersRegistryEmpresa(Bd.Empresa).GetValorRegistry("NOEXISTE"));
        }

        [Fact]
        public void ArticulosYListasDePrecios()
        {
            HgPersArt articulos = new HgPersArt(Bd.Empresa);
            HgBoArt servicio = (HgBoArt)articulos.Recuperar(105);
            Assert.Equal("Servicio de instalación", servicio.Nombre);
            // The service article is flagged as not stockable, while the hammer below is
            // stockable.
            Assert.False(servicio.EsAlmacenable);
            HgBoArt martillo = (HgBoArt)articulos.RecuperarPorClave("MAR-16");
            Assert.Equal(101, martillo.Id);
            Assert.True(martillo.EsAlmacenable);
            Assert.Equal(0, articulos.RecuperarPorClave("NOEXISTE").Id);

            Assert.Equal(new object[] { "Precio de lista", "Mayoreo" }, Columna(new HgPersListaPrecios(Bd.Empresa).GetListasPrecios(), "NOMBRE"));
        }
    }
}
