-- Methods of the logical unit :p1: package, method, FUNCTION or PROCEDURE, version (overload).
SELECT package_name, method_name, method_type, version
  FROM sys.methods
 WHERE lu_name = :p1
 ORDER BY package_name, method_name
