-- Logical units of the module :p1 with the number of methods of each: lu name, prompt, method count.
SELECT l.lu_name, l.prompt, (SELECT count(*) FROM sys.methods x WHERE x.lu_name = l.lu_name)
  FROM sys.logical_units l
 WHERE l.module = :p1
 ORDER BY l.lu_name
