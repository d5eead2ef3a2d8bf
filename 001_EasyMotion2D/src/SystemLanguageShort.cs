/// <summary>
/// Languages, mostly implicitly numbered; Hugarian and Hungarian both equal 18, which matches the
/// implicit sequence, so Icelandic continues at 19. Some names are short codes such as en, ru and
/// ua.
/// </summary>
public enum SystemLanguageShort
{
    Afrikaans ,
    Arabic ,
    Basque ,
    Belarusian ,
    Bulgarian ,
    Catalan ,
    cn ,
    Czech ,
    Danish ,
    Dutch ,
    en ,
    Estonian ,
    Faroese ,
    Finnish ,
    fr ,
    de ,
    Greek ,
    Hebrew ,
	Hugarian = 18,
    Hungarian = 18,
    Icelandic ,
    Indonesian ,
    Italian ,
    Japanese ,
    Korean ,
    Latvian ,
    Lithuanian ,
    Norwegian ,
    pl ,
    pt ,
    Romanian ,
    ru ,
    SerboCroatian ,
    Slovak ,
    Slovenian ,
    sp ,
    Swedish ,
    Thai ,
    Turkish ,
    ua ,
    Vietnamese,
    Unknown,
}
