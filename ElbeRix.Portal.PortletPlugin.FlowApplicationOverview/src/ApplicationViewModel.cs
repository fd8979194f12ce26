/*
 * Holds a name string and a Guid identifier as plain get/set properties.
 */
using System;

public class ApplicationViewModel
{
    public string Name { get; set; }
    public Guid Id { get; set; }

}
