using System.Dynamic;
using System.CodeDom.Compiler;
using System.Security;
using System;

namespace SimpleJson2
{
	[GeneratedCode("simple-json", "1.0.0")]
	public interface IJsonSerializerStrategy
	{
		bool TrySerializeNonPrimitiveObject(object input, out object output);
		object DeserializeObject(object value, Type type);
	}
}
