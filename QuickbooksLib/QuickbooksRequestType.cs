/*
 * Operation names, inserted as text into response element names.
 */
namespace QuickbooksLib;

public enum QuickbooksRequestType
{
    Add,
    Mod,
    Del
}
