/* Stand-in for the ERP's database System/Config.fdb: the users, companies and permissions that
   the login reads (HgPersUsuarioMsp). Only the tables and columns the code uses. */
create table USUARIOS (
  USUARIO_ID integer not null primary key,
  NOMBRE varchar(31) not null,
  ACCESO_EMPRESAS char(1) default 'N' not null,
  ESTATUS char(1) default 'A' not null);

create table EMPRESAS (
  EMPRESA_ID integer not null primary key,
  NOMBRE_CORTO varchar(30) not null);

create table EMPRESAS_USUARIOS (
  EMPRESA_ID integer not null references EMPRESAS,
  USUARIO_ID integer not null references USUARIOS,
  primary key (EMPRESA_ID, USUARIO_ID));

create table DERECHOS_USUARIOS (
  USUARIO_ID integer not null references USUARIOS,
  CLAVE_OBJETO varchar(10) not null,
  primary key (USUARIO_ID, CLAVE_OBJETO));

create role USUARIO_MICROSIP;
grant select on USUARIOS to role USUARIO_MICROSIP;
grant select on EMPRESAS to role USUARIO_MICROSIP;
grant select on EMPRESAS_USUARIOS to role USUARIO_MICROSIP;
grant select on DERECHOS_USUARIOS to role USUARIO_MICROSIP;

/* Sample data: DEMO is the company; INVENTARIOS has permission 430 and access to DEMO, CONSULTA
   lacks 430, SINEMPRESA has 430 but no company. */
insert into EMPRESAS values (1, 'DEMO');
insert into USUARIOS values (1, 'INVENTARIOS', 'N', 'A');
insert into USUARIOS values (2, 'CONSULTA', 'N', 'A');
insert into USUARIOS values (3, 'SINEMPRESA', 'N', 'A');
insert into EMPRESAS_USUARIOS values (1, 1);
insert into EMPRESAS_USUARIOS values (1, 2);
insert into DERECHOS_USUARIOS values (1, '430');
insert into DERECHOS_USUARIOS values (2, '431');
insert into DERECHOS_USUARIOS values (3, '430');
grant USUARIO_MICROSIP to INVENTARIOS;
grant USUARIO_MICROSIP to CONSULTA;
grant USUARIO_MICROSIP to SINEMPRESA;
commit;
