-- Top-level arguments of method :p2 of package :p1, overload :p3: name (the return value has none), data type,
-- IN/OUT, sequence, position (0 for the return value), argument type, complex type ('..' when plain), level.
SELECT coalesce(a.argument_name, 'RESULT_'), a.data_type, a.in_out, a.sequence, a.position,
       CASE WHEN a.position = 0 THEN 'RETURN VALUE' ELSE 'PARAMETER' END,
       coalesce(a.type_name, '..'), a.data_level
  FROM sys.user_arguments a
 WHERE upper(a.package_name) = upper(:p1)
   AND upper(a.object_name) = upper(:p2)
   AND coalesce(a.overload, '1') = coalesce(:p3, '1')
   AND a.data_level = 0
 ORDER BY a.sequence
