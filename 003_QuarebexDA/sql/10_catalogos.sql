-- SUNAT catalogues and reference data: one function per catalogue procedure, over dbo.catalogo
-- (cata_idcatalogo '01'…'65', 'D37'), dbo.banco, dbo.estado, dbo.rubro and the ubigeo tables.

-- The plain Id/Descripcion catalogues: dbo."uspCatalogo_CatalogoNN_Listar" for each NN below.
do $do$
declare c text;
begin
    foreach c in array array['01','02','03','04','05','08','09','10','12','14','16','17','18','20',
                             '52','53','55','59','61','62','63','64','D37'] loop
        execute format($f$create or replace function dbo.%I()
            returns table("Id" text, "Descripcion" text) language sql stable as
            $b$select cata_id, cata_descripcion from dbo.catalogo where cata_idcatalogo = %L order by cata_id$b$$f$,
            'uspCatalogo_Catalogo' || c || '_Listar', c);
    end loop;
end $do$;

create or replace function dbo."uspCatalogo_Catalogo06_Listar"()
returns table("Id" text, "Descripcion" text, "Abreviatura" text) language sql stable as $$
    select cata_id, cata_descripcion, cata_abreviatura from dbo.catalogo where cata_idcatalogo = '06' order by cata_id
$$;

create or replace function dbo."uspCatalogo_Catalogo21_Listar"()
returns table("Id" text, "Descripcion" text, "Formato" text) language sql stable as $$
    select cata_id, cata_descripcion, cata_formato from dbo.catalogo where cata_idcatalogo = '21' order by cata_id
$$;

create or replace function dbo."uspCatalogo_Catalogo22_Listar"()
returns table("Id" text, "Descripcion" text, "Tasa" numeric, "Codigo" text) language sql stable as $$
    select cata_id, cata_descripcion, cata_tasa, cata_codigo from dbo.catalogo where cata_idcatalogo = '22' order by cata_id
$$;

create or replace function dbo."uspCatalogo_Catalogo23_Listar"()
returns table("Id" text, "Descripcion" text, "Tasa" numeric) language sql stable as $$
    select cata_id, cata_descripcion, cata_tasa from dbo.catalogo where cata_idcatalogo = '23' order by cata_id
$$;

create or replace function dbo."uspCatalogo_Catalogo51_Listar"()
returns table("Id" text, "Descripcion" text, "TypeAssoc" text) language sql stable as $$
    select cata_id, cata_descripcion, cata_typeassoc from dbo.catalogo where cata_idcatalogo = '51' order by cata_id
$$;

create or replace function dbo."uspCatalogo_Catalogo54_Listar"()
returns table("Id" text, "Descripcion" text, "BienServicio" text, "Tasa" numeric) language sql stable as $$
    select cata_id, cata_descripcion, cata_bienservicio, cata_tasa from dbo.catalogo where cata_idcatalogo = '54' order by cata_id
$$;

create or replace function dbo."uspCatalogo_Catalogo65_Listar"()
returns table("Id" text, "Descripcion" text, "Cat03_id" text) language sql stable as $$
    select cata_id, cata_descripcion, cata_cat03id from dbo.catalogo where cata_idcatalogo = '65' order by cata_id
$$;

-- Catálogo 07 (afectación del IGV): RS1 the group headers, kept as pseudo-catalogue '07G'; RS2 the
-- catálogo 07 rows, which daCatalogo07 attaches to every header their description starts with.
-- daCatalogo07 indexes the first five headers, so these five rows ship with the schema.
insert into dbo.catalogo (cata_idcatalogo, cata_id, cata_descripcion) values
    ('07G', '10', 'Gravado'), ('07G', '17', 'Gravado – IVAP'), ('07G', '20', 'Exonerado'),
    ('07G', '30', 'Inafecto'), ('07G', '40', 'Exportación')
on conflict (cata_idcatalogo, cata_id) do nothing;

create or replace function dbo."uspCatalogo_Catalogo07_Listar"() returns setof refcursor language plpgsql as $$
declare cabecera refcursor; detalle refcursor;
begin
    open cabecera for select cata_id as "Id", cata_descripcion as "Descripcion" from dbo.catalogo where cata_idcatalogo = '07G' order by cata_id;
    return next cabecera;
    open detalle for select cata_id as "Id", cata_descripcion as "Descripcion" from dbo.catalogo where cata_idcatalogo = '07' order by cata_id;
    return next detalle;
end $$;

create or replace function dbo."uspCatalogo_CatalogoBanco_Listar"()
returns table("Id" text, "Descripcion" text) language sql stable as $$
    select banc_idbanco, banc_descripcion from dbo.banco order by banc_idbanco
$$;

create or replace function dbo."uspCatalogo_CatalogoEstado_Listar"()
returns table("Id" int, "Descripcion" text) language sql stable as $$
    select esta_idestado, esta_descripcion from dbo.estado order by esta_idestado
$$;

create or replace function dbo."uspCatalogo_Rubro_Listar"()
returns table("Id" int, "Descripcion" text) language sql stable as $$
    select rubr_idrubro, rubr_descripcion from dbo.rubro order by rubr_idrubro
$$;

-- Three result sets in the order daDistritoDetalle reads them: districts, provinces, departments.
create or replace function dbo."uspCatalogo_Ubigeo_Listar"() returns setof refcursor language plpgsql as $$
declare distritos refcursor; provincias refcursor; departamentos refcursor;
begin
    open distritos for select dist_iddistrito as "Dist_IdDistrito", dist_descripcion as "Dist_Descripcion", prov_idprovincia as "Prov_IdProvincia"
        from dbo.distrito order by dist_iddistrito;
    return next distritos;
    open provincias for select prov_idprovincia as "Prov_IdProvincia", prov_descripcion as "Prov_Descripcion", depa_iddepartamento as "Departamento"
        from dbo.provincia order by prov_idprovincia;
    return next provincias;
    open departamentos for select depa_iddepartamento as "Depa_IdDepartamento", depa_descripcion as "Depa_Descripcion"
        from dbo.departamento order by depa_iddepartamento;
    return next departamentos;
end $$;
