/*
 * Declares an empty public class in the ModifPdf.Core namespace.
 */
namespace ModifPdf.Core;

public class PlaceholderCore
{

}
