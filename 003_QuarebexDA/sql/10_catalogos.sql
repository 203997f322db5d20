-- SUNAT catalogues: one function per catalogue procedure, over dbo.catalogo.

create or replace function dbo."uspCatalogo_Catalogo01_Listar"()
returns table("Id" text, "Descripcion" text) language sql stable as $$
    select cata_id, cata_descripcion from dbo.catalogo where cata_idcatalogo = '01' order by cata_id
$$;
