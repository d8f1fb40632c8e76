// Working replacement for the EduSoft.Json library: its enum-by-name converter, mapped to Newtonsoft.Json's.
namespace EduSoft.Json.Converters
{
    public class StringEnumConverter : JsonConverter
    {
        internal override Newtonsoft.Json.JsonConverter ToNewtonsoft()
        {
            return new Newtonsoft.Json.Converters.StringEnumConverter();
        }
    }
}
