/// <summary>
/// Scanner gadget; Emf is 0.
/// </summary>
public enum ScannerType
{
    Emf,
    Parabolic,
    Thermal
}
