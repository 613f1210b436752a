/* Stand-in for the ERP's company database <COMPANY>.fdb: only the tables, columns and stored
   procedures that the code's SQL uses, with sample data. The procedures compute their results
   from the tables. */
create sequence ID_DOCTOS;
alter sequence ID_DOCTOS restart with 1000;

create table REGISTRY (
  ELEMENTO_ID integer not null primary key,
  NOMBRE varchar(50) not null,
  VALOR varchar(100));

create table ALMACENES (
  ALMACEN_ID integer not null primary key,
  NOMBRE varchar(50) not null,
  NOMBRE_ABREV varchar(10));

create table SUCURSALES (
  SUCURSAL_ID integer not null primary key,
  NOMBRE varchar(50) not null,
  NOMBRE_ABREV varchar(10));

create table FOLIOS_VENTAS (
  SISTEMA char(2) not null,
  TIPO_DOCTO char(1) not null,
  SUCURSAL_ID integer not null references SUCURSALES,
  SERIE varchar(3) not null,
  CONSECUTIVO integer not null,
  primary key (SISTEMA, TIPO_DOCTO, SUCURSAL_ID));

create table GRUPOS_LINEAS (
  GRUPO_LINEA_ID integer not null primary key,
  NOMBRE varchar(50) not null);

create table LINEAS_ARTICULOS (
  LINEA_ARTICULO_ID integer not null primary key,
  NOMBRE varchar(50) not null,
  GRUPO_LINEA_ID integer not null references GRUPOS_LINEAS);

create table ARTICULOS (
  ARTICULO_ID integer not null primary key,
  NOMBRE varchar(100) not null,
  ES_ALMACENABLE char(1) default 'S' not null,
  ESTATUS char(1) default 'A' not null,
  LINEA_ARTICULO_ID integer references LINEAS_ARTICULOS,
  UNIDAD_VENTA varchar(20));

create table CLAVES_ARTICULOS (
  CLAVE_ARTICULO_ID integer not null primary key,
  CLAVE_ARTICULO varchar(20) not null,
  ARTICULO_ID integer not null references ARTICULOS);

create table PRECIOS_EMPRESA (
  PRECIO_EMPRESA_ID integer not null primary key,
  NOMBRE varchar(50) not null);

create table PRECIOS_ARTICULOS (
  ARTICULO_ID integer not null references ARTICULOS,
  PRECIO_EMPRESA_ID integer not null references PRECIOS_EMPRESA,
  PRECIO numeric(18,6) not null,
  primary key (ARTICULO_ID, PRECIO_EMPRESA_ID));

create table CONCEPTOS_IN (
  CONCEPTO_IN_ID integer not null primary key,
  NOMBRE varchar(50) not null,
  FOLIO_AUTOM char(1) default 'S' not null,
  SIG_FOLIO varchar(9),
  NATURALEZA char(1) not null,
  ES_PREDEF char(1) default 'N' not null,
  ID_INTERNO char(1),
  TIPO_CALCULO char(1),
  CUENTA_CONTABLE varchar(30));

create table DOCTOS_IN (
  DOCTO_IN_ID integer not null primary key,
  ALMACEN_ID integer not null references ALMACENES,
  SUCURSAL_ID integer references SUCURSALES,
  CONCEPTO_IN_ID integer not null references CONCEPTOS_IN,
  FOLIO varchar(9) not null,
  NATURALEZA_CONCEPTO char(1) not null,
  FECHA date not null,
  ALMACEN_DESTINO_ID integer references ALMACENES,
  CENTRO_COSTO_ID integer,
  CANCELADO char(1) default 'N' not null,
  APLICADO char(1) default 'S' not null,
  DESCRIPCION varchar(200),
  CUENTA_CONCEPTO varchar(30),
  FORMA_EMITIDA char(1) default 'N' not null,
  CONTABILIZADO char(1) default 'N' not null,
  SISTEMA_ORIGEN char(2) not null,
  USUARIO_CREADOR varchar(31),
  FECHA_HORA_CREACION timestamp,
  USUARIO_AUT_CREACION varchar(31),
  USUARIO_ULT_MODIF varchar(31),
  FECHA_HORA_ULT_MODIF timestamp,
  USUARIO_AUT_MODIF varchar(31),
  USUARIO_CANCELACION varchar(31),
  FECHA_HORA_CANCELACION timestamp,
  USUARIO_AUT_CANCELACION varchar(31));

create table DOCTOS_IN_DET (
  DOCTO_IN_DET_ID integer not null primary key,
  DOCTO_IN_ID integer not null references DOCTOS_IN,
  ALMACEN_ID integer not null references ALMACENES,
  CONCEPTO_IN_ID integer not null references CONCEPTOS_IN,
  CLAVE_ARTICULO varchar(20),
  ARTICULO_ID integer not null references ARTICULOS,
  TIPO_MOVTO char(1) not null,
  UNIDADES numeric(18,5) not null,
  COSTO_UNITARIO numeric(18,6) default 0 not null,
  COSTO_TOTAL numeric(15,2) default 0 not null,
  METODO_COSTEO char(1),
  CANCELADO char(1) default 'N' not null,
  APLICADO char(1) default 'S' not null,
  COSTEO_PEND char(1) default 'N' not null,
  PEDIMENTO_PEND char(1) default 'N' not null,
  ROL char(1),
  FECHA date not null,
  CENTRO_COSTO_ID integer);

create table DOCTOS_INVFIS (
  DOCTO_INVFIS_ID integer not null primary key,
  ALMACEN_ID integer not null references ALMACENES,
  SUCURSAL_ID integer references SUCURSALES,
  FOLIO varchar(9) not null,
  FECHA date not null,
  CANCELADO char(1) default 'N' not null,
  APLICADO char(1) default 'N' not null,
  DESCRIPCION varchar(200),
  DOCTO_IN_ID_ENT integer,
  DOCTO_IN_ID_SAL integer,
  USUARIO_CREADOR varchar(31),
  FECHA_HORA_CREACION timestamp,
  USUARIO_AUT_CREACION varchar(31),
  USUARIO_ULT_MODIF varchar(31),
  FECHA_HORA_ULT_MODIF timestamp,
  USUARIO_AUT_MODIF varchar(31),
  USUARIO_CANCELACION varchar(31),
  FECHA_HORA_CANCELACION timestamp,
  USUARIO_AUT_CANCELACION varchar(31));

create table DOCTOS_INVFIS_DET (
  DOCTO_INVFIS_DET_ID integer not null primary key,
  DOCTO_INVFIS_ID integer not null references DOCTOS_INVFIS,
  CLAVE_ARTICULO varchar(20),
  ARTICULO_ID integer not null references ARTICULOS,
  UNIDADES numeric(18,5) not null,
  DOCTO_IN_DET_ID_ENT integer,
  DOCTO_IN_DET_ID_SAL integer);

set term ^ ;

/* The next document id, read by the caller as the procedure's return value. */
create procedure GEN_DOCTO_ID returns (DOCTO_ID integer) as
begin
  DOCTO_ID = next value for ID_DOCTOS;
end^

/* Stock of an article in a warehouse up to a date, from the applied and not cancelled
   movements; a branch other than 0 keeps only that branch's documents. VALORAR is taken and not
   used here. */
create procedure EXIVAL_ART (ART_ID integer, ALM_ID integer, FECHA_CORTE date, VALORAR char(1),
  SUC_ID integer = 0)
returns (ARTICULO_ID integer, EXISTENCIA numeric(18,5)) as
begin
  ARTICULO_ID = ART_ID;
  select coalesce(sum(iif(dd.TIPO_MOVTO = 'E', dd.UNIDADES, -dd.UNIDADES)), 0)
    from DOCTOS_IN_DET dd join DOCTOS_IN d on d.DOCTO_IN_ID = dd.DOCTO_IN_ID
    where dd.ARTICULO_ID = :ART_ID and dd.ALMACEN_ID = :ALM_ID and d.FECHA <= :FECHA_CORTE
      and dd.APLICADO = 'S' and dd.CANCELADO = 'N' and d.CANCELADO = 'N'
      and (:SUC_ID = 0 or d.SUCURSAL_ID = :SUC_ID)
    into EXISTENCIA;
  suspend;
end^

/* An article's price in a company price list; the other arguments are taken and not used. */
create procedure PRECIOS_ART (ART_ID integer, CON_IMPTOS char(1), LISTA_ID integer,
  ARG4 integer, ARG5 integer, ARG6 integer, ARG7 integer)
returns (ARTICULO_ID integer, PRECIO1 numeric(18,6)) as
begin
  ARTICULO_ID = ART_ID;
  PRECIO1 = null;
  select PRECIO from PRECIOS_ARTICULOS
    where ARTICULO_ID = :ART_ID and PRECIO_EMPRESA_ID = :LISTA_ID into PRECIO1;
  suspend;
end^

/* Unit cost of the article's last applied entry with a cost; NULL when it has none. */
create procedure GET_ULTCOM_ART (ART_ID integer)
returns (ARTICULO_ID integer, COSTO_ULTIMA_COMPRA numeric(18,6)) as
begin
  ARTICULO_ID = ART_ID;
  COSTO_ULTIMA_COMPRA = null;
  select first 1 dd.COSTO_UNITARIO
    from DOCTOS_IN_DET dd join DOCTOS_IN d on d.DOCTO_IN_ID = dd.DOCTO_IN_ID
    where dd.ARTICULO_ID = :ART_ID and dd.TIPO_MOVTO = 'E' and dd.COSTO_UNITARIO > 0
      and dd.APLICADO = 'S' and d.CANCELADO = 'N'
    order by d.FECHA desc, dd.DOCTO_IN_DET_ID desc
    into COSTO_ULTIMA_COMPRA;
  suspend;
end^

/* The article's first key. */
create procedure GET_CLAVE_ART (ART_ID integer)
returns (ARTICULO_ID integer, CLAVE_ARTICULO varchar(20)) as
begin
  ARTICULO_ID = ART_ID;
  CLAVE_ARTICULO = null;
  select first 1 CLAVE_ARTICULO from CLAVES_ARTICULOS
    where ARTICULO_ID = :ART_ID order by CLAVE_ARTICULO_ID into CLAVE_ARTICULO;
  suspend;
end^

/* Units that the physical-inventory adjustments (origin IF) of a date moved in and out of a
   warehouse, and the stock left at that date; costs at the last purchase cost. */
create procedure RESULT_INVFIS_ARTALM (ART_ID integer, ALM_ID integer, FECHA_INV date)
returns (ARTICULO_ID integer, TOT_SAL_UNID numeric(18,5), TOT_SAL_COSTO numeric(18,2),
  TOT_ENT_UNID numeric(18,5), TOT_ENT_COSTO numeric(18,2), EXIS_UNID numeric(18,5),
  EXIS_COSTO numeric(18,2)) as
declare variable COSTO numeric(18,6);
begin
  ARTICULO_ID = ART_ID;
  select coalesce(sum(iif(dd.TIPO_MOVTO = 'S', dd.UNIDADES, 0)), 0),
         coalesce(sum(iif(dd.TIPO_MOVTO = 'E', dd.UNIDADES, 0)), 0)
    from DOCTOS_IN_DET dd join DOCTOS_IN d on d.DOCTO_IN_ID = dd.DOCTO_IN_ID
    where dd.ARTICULO_ID = :ART_ID and dd.ALMACEN_ID = :ALM_ID and d.FECHA = :FECHA_INV
      and d.SISTEMA_ORIGEN = 'IF' and dd.APLICADO = 'S' and d.CANCELADO = 'N'
    into TOT_SAL_UNID, TOT_ENT_UNID;
  select coalesce(COSTO_ULTIMA_COMPRA, 0) from GET_ULTCOM_ART(:ART_ID) into COSTO;
  select EXISTENCIA from EXIVAL_ART(:ART_ID, :ALM_ID, :FECHA_INV, 'N') into EXIS_UNID;
  TOT_SAL_COSTO = TOT_SAL_UNID * COSTO;
  TOT_ENT_COSTO = TOT_ENT_UNID * COSTO;
  EXIS_COSTO = EXIS_UNID * COSTO;
  suspend;
end^

/* Applying a document applies its lines, as the ERP does. */
create trigger DOCTOS_IN_APLICA for DOCTOS_IN after update as
begin
  if (new.APLICADO = 'S' and old.APLICADO = 'N') then
    update DOCTOS_IN_DET set APLICADO = 'S' where DOCTO_IN_ID = new.DOCTO_IN_ID;
end^

set term ; ^

create role USUARIO_MICROSIP;
grant select on REGISTRY to role USUARIO_MICROSIP;
grant select on ALMACENES to role USUARIO_MICROSIP;
grant select on SUCURSALES to role USUARIO_MICROSIP;
grant select, update on FOLIOS_VENTAS to role USUARIO_MICROSIP;
grant select on GRUPOS_LINEAS to role USUARIO_MICROSIP;
grant select on LINEAS_ARTICULOS to role USUARIO_MICROSIP;
grant select on ARTICULOS to role USUARIO_MICROSIP;
grant select on CLAVES_ARTICULOS to role USUARIO_MICROSIP;
grant select on PRECIOS_EMPRESA to role USUARIO_MICROSIP;
grant select on PRECIOS_ARTICULOS to role USUARIO_MICROSIP;
grant select, update on CONCEPTOS_IN to role USUARIO_MICROSIP;
grant all on DOCTOS_IN to role USUARIO_MICROSIP;
grant all on DOCTOS_IN_DET to role USUARIO_MICROSIP;
grant all on DOCTOS_INVFIS to role USUARIO_MICROSIP;
grant all on DOCTOS_INVFIS_DET to role USUARIO_MICROSIP;
grant usage on sequence ID_DOCTOS to role USUARIO_MICROSIP;
grant execute on procedure GEN_DOCTO_ID to role USUARIO_MICROSIP;
grant execute on procedure EXIVAL_ART to role USUARIO_MICROSIP;
grant execute on procedure PRECIOS_ART to role USUARIO_MICROSIP;
grant execute on procedure GET_ULTCOM_ART to role USUARIO_MICROSIP;
grant execute on procedure GET_CLAVE_ART to role USUARIO_MICROSIP;
grant execute on procedure RESULT_INVFIS_ARTALM to role USUARIO_MICROSIP;

/* Sample data. */
insert into REGISTRY values (1, 'Nombre', 'Ferretería Demo, S.A. de C.V.');
insert into REGISTRY values (2, 'METODO_COSTEO', 'P');

insert into ALMACENES values (1, 'Almacén general', 'GRAL');
insert into ALMACENES values (2, 'Almacén norte', 'NORTE');
insert into SUCURSALES values (1, 'Matriz', 'MAT');
insert into FOLIOS_VENTAS values ('IN', 'I', 1, 'IF', 1);

insert into GRUPOS_LINEAS values (10, 'Ferretería');
insert into GRUPOS_LINEAS values (20, 'Pinturas');
insert into LINEAS_ARTICULOS values (11, 'Herramientas', 10);
insert into LINEAS_ARTICULOS values (12, 'Tornillería', 10);
insert into LINEAS_ARTICULOS values (21, 'Vinílicas', 20);

insert into ARTICULOS values (101, 'Martillo 16 oz', 'S', 'A', 11, 'PZA');
insert into ARTICULOS values (102, 'Desarmador plano', 'S', 'A', 11, 'PZA');
insert into ARTICULOS values (103, 'Tornillo 1/4', 'S', 'A', 12, 'PZA');
insert into ARTICULOS values (104, 'Pintura blanca 19 L', 'S', 'A', 21, 'CUB');
insert into ARTICULOS values (105, 'Servicio de instalación', 'N', 'A', 11, 'SERV');
insert into ARTICULOS values (106, 'Brocha 2 pulgadas', 'S', 'B', 21, 'PZA');
insert into CLAVES_ARTICULOS values (1, 'MAR-16', 101);
insert into CLAVES_ARTICULOS values (2, 'DES-PL', 102);
insert into CLAVES_ARTICULOS values (3, 'TOR-14', 103);
insert into CLAVES_ARTICULOS values (4, '7501000000103', 103);
insert into CLAVES_ARTICULOS values (5, 'PIN-BL19', 104);
insert into CLAVES_ARTICULOS values (6, 'SERV-INS', 105);
insert into CLAVES_ARTICULOS values (7, 'BRO-2', 106);

insert into PRECIOS_EMPRESA values (42, 'Precio de lista');
insert into PRECIOS_EMPRESA values (43, 'Mayoreo');
insert into PRECIOS_ARTICULOS values (101, 42, 150);
insert into PRECIOS_ARTICULOS values (102, 42, 60);
insert into PRECIOS_ARTICULOS values (103, 42, 2);
insert into PRECIOS_ARTICULOS values (104, 42, 1200);
insert into PRECIOS_ARTICULOS values (101, 43, 130);

insert into CONCEPTOS_IN values (1, 'Compra', 'S', 'COM000003', 'E', 'S', 'C', 'C', '1150-01');
insert into CONCEPTOS_IN values (2, 'Salida por consumo', 'S', 'SAL000002', 'S', 'S', 'S', 'C', '5010-01');
insert into CONCEPTOS_IN values (3, 'Inventario físico (entrada)', 'S', 'IFE000001', 'E', 'S', 'F', 'C', '1150-02');
insert into CONCEPTOS_IN values (4, 'Inventario físico (salida)', 'S', 'IFS000001', 'S', 'S', 'f', 'C', '5010-02');

/* Applied entries and exits of January, so that stock is not zero: warehouse 1 holds 8 hammers,
   20 screwdrivers, 400 screws, 8 paint buckets and 5 brushes; warehouse 2 holds 3 hammers. */
insert into DOCTOS_IN (DOCTO_IN_ID, ALMACEN_ID, SUCURSAL_ID, CONCEPTO_IN_ID, FOLIO, NATURALEZA_CONCEPTO, FECHA, SISTEMA_ORIGEN, USUARIO_CREADOR, FECHA_HORA_CREACION, USUARIO_ULT_MODIF, FECHA_HORA_ULT_MODIF)
  values (1, 1, 1, 1, 'COM000001', 'E', '2026-01-10', 'IN', 'INVENTARIOS', '2026-01-10 09:00', 'INVENTARIOS', '2026-01-10 09:00');
insert into DOCTOS_IN_DET (DOCTO_IN_DET_ID, DOCTO_IN_ID, ALMACEN_ID, CONCEPTO_IN_ID, CLAVE_ARTICULO, ARTICULO_ID, TIPO_MOVTO, UNIDADES, COSTO_UNITARIO, COSTO_TOTAL, FECHA) values (11, 1, 1, 1, 'MAR-16', 101, 'E', 10, 80, 800, '2026-01-10');
insert into DOCTOS_IN_DET (DOCTO_IN_DET_ID, DOCTO_IN_ID, ALMACEN_ID, CONCEPTO_IN_ID, CLAVE_ARTICULO, ARTICULO_ID, TIPO_MOVTO, UNIDADES, COSTO_UNITARIO, COSTO_TOTAL, FECHA) values (12, 1, 1, 1, 'DES-PL', 102, 'E', 20, 30, 600, '2026-01-10');
insert into DOCTOS_IN_DET (DOCTO_IN_DET_ID, DOCTO_IN_ID, ALMACEN_ID, CONCEPTO_IN_ID, CLAVE_ARTICULO, ARTICULO_ID, TIPO_MOVTO, UNIDADES, COSTO_UNITARIO, COSTO_TOTAL, FECHA) values (13, 1, 1, 1, 'TOR-14', 103, 'E', 500, 1, 500, '2026-01-10');
insert into DOCTOS_IN_DET (DOCTO_IN_DET_ID, DOCTO_IN_ID, ALMACEN_ID, CONCEPTO_IN_ID, CLAVE_ARTICULO, ARTICULO_ID, TIPO_MOVTO, UNIDADES, COSTO_UNITARIO, COSTO_TOTAL, FECHA) values (14, 1, 1, 1, 'PIN-BL19', 104, 'E', 8, 700, 5600, '2026-01-10');
insert into DOCTOS_IN_DET (DOCTO_IN_DET_ID, DOCTO_IN_ID, ALMACEN_ID, CONCEPTO_IN_ID, CLAVE_ARTICULO, ARTICULO_ID, TIPO_MOVTO, UNIDADES, COSTO_UNITARIO, COSTO_TOTAL, FECHA) values (15, 1, 1, 1, 'BRO-2', 106, 'E', 5, 20, 100, '2026-01-10');
insert into DOCTOS_IN (DOCTO_IN_ID, ALMACEN_ID, SUCURSAL_ID, CONCEPTO_IN_ID, FOLIO, NATURALEZA_CONCEPTO, FECHA, SISTEMA_ORIGEN, USUARIO_CREADOR, FECHA_HORA_CREACION, USUARIO_ULT_MODIF, FECHA_HORA_ULT_MODIF)
  values (2, 1, 1, 2, 'SAL000001', 'S', '2026-01-20', 'IN', 'INVENTARIOS', '2026-01-20 12:00', 'INVENTARIOS', '2026-01-20 12:00');
insert into DOCTOS_IN_DET (DOCTO_IN_DET_ID, DOCTO_IN_ID, ALMACEN_ID, CONCEPTO_IN_ID, CLAVE_ARTICULO, ARTICULO_ID, TIPO_MOVTO, UNIDADES, FECHA) values (21, 2, 1, 2, 'MAR-16', 101, 'S', 2, '2026-01-20');
insert into DOCTOS_IN_DET (DOCTO_IN_DET_ID, DOCTO_IN_ID, ALMACEN_ID, CONCEPTO_IN_ID, CLAVE_ARTICULO, ARTICULO_ID, TIPO_MOVTO, UNIDADES, FECHA) values (22, 2, 1, 2, 'TOR-14', 103, 'S', 100, '2026-01-20');
insert into DOCTOS_IN (DOCTO_IN_ID, ALMACEN_ID, SUCURSAL_ID, CONCEPTO_IN_ID, FOLIO, NATURALEZA_CONCEPTO, FECHA, SISTEMA_ORIGEN, USUARIO_CREADOR, FECHA_HORA_CREACION, USUARIO_ULT_MODIF, FECHA_HORA_ULT_MODIF)
  values (3, 2, 1, 1, 'COM000002', 'E', '2026-01-25', 'IN', 'INVENTARIOS', '2026-01-25 10:00', 'INVENTARIOS', '2026-01-25 10:00');
insert into DOCTOS_IN_DET (DOCTO_IN_DET_ID, DOCTO_IN_ID, ALMACEN_ID, CONCEPTO_IN_ID, CLAVE_ARTICULO, ARTICULO_ID, TIPO_MOVTO, UNIDADES, COSTO_UNITARIO, COSTO_TOTAL, FECHA) values (31, 3, 2, 1, 'MAR-16', 101, 'E', 3, 85, 255, '2026-01-25');
grant USUARIO_MICROSIP to INVENTARIOS;
grant USUARIO_MICROSIP to CONSULTA;
grant USUARIO_MICROSIP to SINEMPRESA;
commit;
