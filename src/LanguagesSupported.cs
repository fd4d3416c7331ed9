/*
 * Lists the two supported languages, English and French.
 */
using GaldeRex;

public enum LanguagesSupported
{
    ENGLISH,
    FRENCH
}
