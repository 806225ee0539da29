// Replacement of LitJson's JsonType enum (LitJson is not served here): the kinds of value a JsonData holds.
namespace LitJson
{
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
