-- Modules with the number of logical units in each: module, name, lu count.
SELECT m.module, m.name, (SELECT count(*) FROM sys.logical_units l WHERE l.module = m.module)
  FROM sys.modules m
 ORDER BY m.module
