-- Parts of the complex argument at level :p4, sequence :p5 of method :p2 of package :p1, overload :p3: the
-- arguments one level deeper that follow it, up to the next argument at its level or above.
SELECT a.argument_name, a.data_type, a.in_out, a.sequence, a.position, coalesce(a.type_name, '..'), a.data_level
  FROM sys.user_arguments a
 WHERE upper(a.package_name) = upper(:p1)
   AND upper(a.object_name) = upper(:p2)
   AND coalesce(a.overload, '1') = coalesce(:p3, '1')
   AND a.data_level = CAST(:p4 AS INTEGER) + 1
   AND a.sequence > CAST(:p5 AS INTEGER)
   AND a.sequence < coalesce((SELECT min(b.sequence) FROM sys.user_arguments b
                               WHERE b.package_name = a.package_name AND b.object_name = a.object_name
                                 AND coalesce(b.overload, '1') = coalesce(a.overload, '1')
                                 AND b.data_level <= CAST(:p4 AS INTEGER) AND b.sequence > CAST(:p5 AS INTEGER)), 1000000)
 ORDER BY a.sequence
