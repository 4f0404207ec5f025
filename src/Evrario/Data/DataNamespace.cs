// A namespace the server documents import without using any of its types (LanneVik/PostcardData,
// LanneVik/InventoryExtensions); declared so that those imports resolve.
namespace Evrario.Data
{
}
