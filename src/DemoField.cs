/// <summary>
/// The menu's preview of a field; FieldBase does the work.
/// </summary>
public class DemoField : FieldBase
{
}
