/* Stand-in for the ERP's database System/Metadatos.fdb: the login only opens it to prove the
   user and password, so it holds nothing but the role the program connects with. */
create role USUARIO_MICROSIP;
grant USUARIO_MICROSIP to INVENTARIOS;
grant USUARIO_MICROSIP to CONSULTA;
grant USUARIO_MICROSIP to SINEMPRESA;
commit;
