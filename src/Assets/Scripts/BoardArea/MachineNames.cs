// Machine identifiers: Machine.MachineNameEnum parses Machine.Identifier into this enum.
public enum MachineNames
{
    Invalid,
    RedBrick,
}
