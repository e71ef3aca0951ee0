// Stands in for JsonFx: GameSettings only names its namespace (`using JsonFx.Json;`); the game's Serializer does the JSON.
namespace JsonFx.Json
{
	// Nothing of the library is used; this marker only makes the namespace exist.
	public static class JsonFxNamespace
	{
	}
}
