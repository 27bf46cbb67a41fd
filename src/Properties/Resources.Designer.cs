namespace Vision.DataAccess.Properties {
    /// <summary>
    ///   Klasa zasobu wymagająca ściśle typizowanych przeszukiwań itp.
    /// </summary>
    // Ta klasa została automatycznie wygenerowana przez klasę StronglyTypedResourceBuilder
    // za pośrednictwem narzędzia takiego jak ResGen lub Visual Studio.
    // Aby dodać lub usunąć składową, edytuj plik ResX, a następnie ponownie uruchom narzędzie ResGen
    // z opcją /str lub ponownie utwórz projekt programu VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Zwraca buforowane wystąpienie zarządcy zasobów używanego przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Vision.DataAccess.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Przesyła bieżącą kulturę wątku za pośrednictwem właściwości CurrentUICulture
        ///   bieżącego wątku dla wszystkich przypadków przeszukiwania zasobów przy użyciu tej
        ///   klasy zasobu wymagającej ściśle typizowanych przeszukiwań.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AbyUzywacFunkcjiReuzywania {
            get {
                return ResourceManager.GetString("AbyUzywacFunkcjiReuzywania", resourceCulture);
            }
        }
        
        internal static string AktualnieDostepneJestTylko {
            get {
                return ResourceManager.GetString("AktualnieDostepneJestTylko", resourceCulture);
            }
        }
        
        internal static string AliasPolaNieMozeBycPusty {
            get {
                return ResourceManager.GetString("AliasPolaNieMozeBycPusty", resourceCulture);
            }
        }
        
        internal static string Aliasy_tablic_musza_byc_niepow {
            get {
                return ResourceManager.GetString("Aliasy_tablic_musza_byc_niepow", resourceCulture);
            }
        }
        
        internal static string Baza {
            get {
                return ResourceManager.GetString("Baza", resourceCulture);
            }
        }
        
        internal static string BazaDanychChwilowoNiedostep {
            get {
                return ResourceManager.GetString("BazaDanychChwilowoNiedostep", resourceCulture);
            }
        }
        
        internal static string BazaDanychNieZostalaWybran {
            get {
                return ResourceManager.GetString("BazaDanychNieZostalaWybran", resourceCulture);
            }
        }
        
        internal static string BazySaIdentyczne {
            get {
                return ResourceManager.GetString("BazySaIdentyczne", resourceCulture);
            }
        }
        
        internal static string BIGINT {
            get {
                return ResourceManager.GetString("BIGINT", resourceCulture);
            }
        }
        
        internal static string BIT {
            get {
                return ResourceManager.GetString("BIT", resourceCulture);
            }
        }
        
        internal static string BladBazyDanychNieMoznaOdc {
            get {
                return ResourceManager.GetString("BladBazyDanychNieMoznaOdc", resourceCulture);
            }
        }
        
        internal static string BladKonfiguracji {
            get {
                return ResourceManager.GetString("BladKonfiguracji", resourceCulture);
            }
        }
        
        internal static string BladPolaczenia {
            get {
                return ResourceManager.GetString("BladPolaczenia", resourceCulture);
            }
        }
        
        internal static string BladTypuWartosciZakresItp {
            get {
                return ResourceManager.GetString("BladTypuWartosciZakresItp", resourceCulture);
            }
        }
        
        internal static string BlokadeUsunieto0Powod12 {
            get {
                return ResourceManager.GetString("BlokadeUsunieto0Powod12", resourceCulture);
            }
        }
        
        internal static string Brak_definicji_tabeli_0_lub_wi {
            get {
                return ResourceManager.GetString("Brak_definicji_tabeli_0_lub_wi", resourceCulture);
            }
        }
        
        internal static string Brak_definicji_typu_tego_pola {
            get {
                return ResourceManager.GetString("Brak_definicji_typu_tego_pola", resourceCulture);
            }
        }
        
        internal static string Brak_definicji_typu_tego_pola_ {
            get {
                return ResourceManager.GetString("Brak_definicji_typu_tego_pola_", resourceCulture);
            }
        }
        
        internal static string Brak_pliku_pakietu_0 {
            get {
                return ResourceManager.GetString("Brak_pliku_pakietu_0", resourceCulture);
            }
        }
        
        internal static string BrakMozliwosciPobraniaSchem {
            get {
                return ResourceManager.GetString("BrakMozliwosciPobraniaSchem", resourceCulture);
            }
        }
        
        internal static string BrakObslugiTypu0NapiszJeg {
            get {
                return ResourceManager.GetString("BrakObslugiTypu0NapiszJeg", resourceCulture);
            }
        }
        
        internal static string BrakObslugiTypu0WSqlForma {
            get {
                return ResourceManager.GetString("BrakObslugiTypu0WSqlForma", resourceCulture);
            }
        }
        
        internal static string BrakPolaczeniaDoBazyDanych {
            get {
                return ResourceManager.GetString("BrakPolaczeniaDoBazyDanych", resourceCulture);
            }
        }
        
        internal static string BrakWyjatkuBazodanowegoSqlE {
            get {
                return ResourceManager.GetString("BrakWyjatkuBazodanowegoSqlE", resourceCulture);
            }
        }
        
        internal static string DATETIME {
            get {
                return ResourceManager.GetString("DATETIME", resourceCulture);
            }
        }
        
        internal static string DBSchema {
            get {
                return ResourceManager.GetString("DBSchema", resourceCulture);
            }
        }
        
        internal static string DECIMAL {
            get {
                return ResourceManager.GetString("DECIMAL", resourceCulture);
            }
        }
        
        internal static string DialectTypes__Desc {
            get {
                return ResourceManager.GetString("DialectTypes__Desc", resourceCulture);
            }
        }
        
        internal static string DialectTypes_DB2_Desc {
            get {
                return ResourceManager.GetString("DialectTypes_DB2_Desc", resourceCulture);
            }
        }
        
        internal static string DialectTypes_MsSql2000_Desc {
            get {
                return ResourceManager.GetString("DialectTypes_MsSql2000_Desc", resourceCulture);
            }
        }
        
        internal static string DialectTypes_MsSql2005_Desc {
            get {
                return ResourceManager.GetString("DialectTypes_MsSql2005_Desc", resourceCulture);
            }
        }
        
        internal static string DialectTypes_MsSql2008_Desc {
            get {
                return ResourceManager.GetString("DialectTypes_MsSql2008_Desc", resourceCulture);
            }
        }
        
        internal static string DialectTypes_None_Desc {
            get {
                return ResourceManager.GetString("DialectTypes_None_Desc", resourceCulture);
            }
        }
        
        internal static string DialectTypes_Oracle10g_Desc {
            get {
                return ResourceManager.GetString("DialectTypes_Oracle10g_Desc", resourceCulture);
            }
        }
        
        internal static string DialectTypes_Oracle8i_Desc {
            get {
                return ResourceManager.GetString("DialectTypes_Oracle8i_Desc", resourceCulture);
            }
        }
        
        internal static string DialectTypes_Oracle9i_Desc {
            get {
                return ResourceManager.GetString("DialectTypes_Oracle9i_Desc", resourceCulture);
            }
        }
        
        internal static string DialectTypes_PostgreSQL_Desc {
            get {
                return ResourceManager.GetString("DialectTypes_PostgreSQL_Desc", resourceCulture);
            }
        }
        
        internal static string Dlugosc {
            get {
                return ResourceManager.GetString("Dlugosc", resourceCulture);
            }
        }
        
        internal static string Do {
            get {
                return ResourceManager.GetString("Do", resourceCulture);
            }
        }
        
        internal static string DodanoDefinicjePolaDoZapyt {
            get {
                return ResourceManager.GetString("DodanoDefinicjePolaDoZapyt", resourceCulture);
            }
        }
        
        internal static string DodawaneEntityNieMozeNalez {
            get {
                return ResourceManager.GetString("DodawaneEntityNieMozeNalez", resourceCulture);
            }
        }
        
        internal static string DoPodzapytania {
            get {
                return ResourceManager.GetString("DoPodzapytania", resourceCulture);
            }
        }
        
        internal static string DostawcaMusiBycZarejestrowa {
            get {
                return ResourceManager.GetString("DostawcaMusiBycZarejestrowa", resourceCulture);
            }
        }
        
        internal static string DoTabeli0 {
            get {
                return ResourceManager.GetString("DoTabeli0", resourceCulture);
            }
        }
        
        internal static string Dozwolony_NULL {
            get {
                return ResourceManager.GetString("Dozwolony_NULL", resourceCulture);
            }
        }
        
        internal static string Druga_kolumna {
            get {
                return ResourceManager.GetString("Druga_kolumna", resourceCulture);
            }
        }
        
        internal static string Druga_tabela {
            get {
                return ResourceManager.GetString("Druga_tabela", resourceCulture);
            }
        }
        
        internal static string Drugi_parametr_to_lista_nazwa_ {
            get {
                return ResourceManager.GetString("Drugi_parametr_to_lista_nazwa_", resourceCulture);
            }
        }
        
        internal static string Entity_dodawane_do_kolekcji_ni {
            get {
                return ResourceManager.GetString("Entity_dodawane_do_kolekcji_ni", resourceCulture);
            }
        }
        
        internal static string FLOAT {
            get {
                return ResourceManager.GetString("FLOAT", resourceCulture);
            }
        }
        
        internal static string FormaterZawieraJuzParametry {
            get {
                return ResourceManager.GetString("FormaterZawieraJuzParametry", resourceCulture);
            }
        }
        
        internal static string FS {
            get {
                return ResourceManager.GetString("FS", resourceCulture);
            }
        }
        
        internal static string FT {
            get {
                return ResourceManager.GetString("FT", resourceCulture);
            }
        }
        
        internal static string FUNCTION {
            get {
                return ResourceManager.GetString("FUNCTION", resourceCulture);
            }
        }
        
        internal static string GetColumnList_dla_Odbc_nie_zos {
            get {
                return ResourceManager.GetString("GetColumnList_dla_Odbc_nie_zos", resourceCulture);
            }
        }
        
        internal static string GetColumnList_dla_OleDB_nie_zo {
            get {
                return ResourceManager.GetString("GetColumnList_dla_OleDB_nie_zo", resourceCulture);
            }
        }
        
        internal static string GetFormatterInstance_dla_Odbc_ {
            get {
                return ResourceManager.GetString("GetFormatterInstance_dla_Odbc_", resourceCulture);
            }
        }
        
        internal static string GetSchemaModelFullMusiBycPr {
            get {
                return ResourceManager.GetString("GetSchemaModelFullMusiBycPr", resourceCulture);
            }
        }
        
        internal static string GetSequencerInstance_dla_Odbc_ {
            get {
                return ResourceManager.GetString("GetSequencerInstance_dla_Odbc_", resourceCulture);
            }
        }
        
        internal static string GetSequencerInstance_dla_OleDB {
            get {
                return ResourceManager.GetString("GetSequencerInstance_dla_OleDB", resourceCulture);
            }
        }
        
        internal static string IdParentaNieMozeBycPusty {
            get {
                return ResourceManager.GetString("IdParentaNieMozeBycPusty", resourceCulture);
            }
        }
        
        internal static string IloscParametrowKomendy0Nie {
            get {
                return ResourceManager.GetString("IloscParametrowKomendy0Nie", resourceCulture);
            }
        }
        
        internal static string Informacje_o_typach_danych_nie {
            get {
                return ResourceManager.GetString("Informacje_o_typach_danych_nie", resourceCulture);
            }
        }
        
        internal static string Informacje_o_typach_danych_nie0 {
            get {
                return ResourceManager.GetString("Informacje_o_typach_danych_nie0", resourceCulture);
            }
        }
        
        internal static string InformacjeOWyjatkuNumber0 {
            get {
                return ResourceManager.GetString("InformacjeOWyjatkuNumber0", resourceCulture);
            }
        }
        
        internal static string INT {
            get {
                return ResourceManager.GetString("INT", resourceCulture);
            }
        }
        
        internal static string Klasa_0_nie_implementuje_klasy {
            get {
                return ResourceManager.GetString("Klasa_0_nie_implementuje_klasy", resourceCulture);
            }
        }
        
        internal static string Kolumna {
            get {
                return ResourceManager.GetString("Kolumna", resourceCulture);
            }
        }
        
        internal static string KolumnaONazwie0NieWystepu {
            get {
                return ResourceManager.GetString("KolumnaONazwie0NieWystepu", resourceCulture);
            }
        }
        
        internal static string MONEY {
            get {
                return ResourceManager.GetString("MONEY", resourceCulture);
            }
        }
        
        internal static string Musisz_zaimplementowac_Execute {
            get {
                return ResourceManager.GetString("Musisz_zaimplementowac_Execute", resourceCulture);
            }
        }
        
        internal static string NaruszenieIntegralnosciDanyc {
            get {
                return ResourceManager.GetString("NaruszenieIntegralnosciDanyc", resourceCulture);
            }
        }
        
        internal static string NaruszenieIntegralnosciSchem {
            get {
                return ResourceManager.GetString("NaruszenieIntegralnosciSchem", resourceCulture);
            }
        }
        
        internal static string Nazwa {
            get {
                return ResourceManager.GetString("Nazwa", resourceCulture);
            }
        }
        
        internal static string Nie_jest_zdefiniowany_DA_do_za {
            get {
                return ResourceManager.GetString("Nie_jest_zdefiniowany_DA_do_za", resourceCulture);
            }
        }
        
        internal static string Nie_znaleziono_pakietu_nie_usu {
            get {
                return ResourceManager.GetString("Nie_znaleziono_pakietu_nie_usu", resourceCulture);
            }
        }
        
        internal static string NieDaSieStworzycClientPara {
            get {
                return ResourceManager.GetString("NieDaSieStworzycClientPara", resourceCulture);
            }
        }
        
        internal static string NieJestMozliweRozpoczecieT {
            get {
                return ResourceManager.GetString("NieJestMozliweRozpoczecieT", resourceCulture);
            }
        }
        
        internal static string NieMoznaOdczytacOstatniego {
            get {
                return ResourceManager.GetString("NieMoznaOdczytacOstatniego", resourceCulture);
            }
        }
        
        internal static string NieMoznaRozpoczacTransacji {
            get {
                return ResourceManager.GetString("NieMoznaRozpoczacTransacji", resourceCulture);
            }
        }
        
        internal static string NieMoznaSiePolaczycZBaza {
            get {
                return ResourceManager.GetString("NieMoznaSiePolaczycZBaza", resourceCulture);
            }
        }
        
        internal static string NieMoznaUzywacPrimaryKeyW {
            get {
                return ResourceManager.GetString("NieMoznaUzywacPrimaryKeyW", resourceCulture);
            }
        }
        
        internal static string NieobslugiwanyRodzajBazyDan {
            get {
                return ResourceManager.GetString("NieobslugiwanyRodzajBazyDan", resourceCulture);
            }
        }
        
        internal static string NieobslugiwanyTypBazyDanych {
            get {
                return ResourceManager.GetString("NieobslugiwanyTypBazyDanych", resourceCulture);
            }
        }
        
        internal static string NieObslugiwanyTypPorownania {
            get {
                return ResourceManager.GetString("NieObslugiwanyTypPorownania", resourceCulture);
            }
        }
        
        internal static string NieokreslonePolaczenieZBaza {
            get {
                return ResourceManager.GetString("NieokreslonePolaczenieZBaza", resourceCulture);
            }
        }
        
        internal static string NiepoprawnaIloscArgumentowZ {
            get {
                return ResourceManager.GetString("NiepoprawnaIloscArgumentowZ", resourceCulture);
            }
        }
        
        internal static string NiepoprawnaSkladniaSQL {
            get {
                return ResourceManager.GetString("NiepoprawnaSkladniaSQL", resourceCulture);
            }
        }
        
        internal static string NieWstawionoRekordow {
            get {
                return ResourceManager.GetString("NieWstawionoRekordow", resourceCulture);
            }
        }
        
        internal static string NieWstawionoRekordow0 {
            get {
                return ResourceManager.GetString("NieWstawionoRekordow0", resourceCulture);
            }
        }
        
        internal static string Nieznana {
            get {
                return ResourceManager.GetString("Nieznana", resourceCulture);
            }
        }
        
        internal static string ObiektMusiImplementowacInte {
            get {
                return ResourceManager.GetString("ObiektMusiImplementowacInte", resourceCulture);
            }
        }
        
        internal static string ObslugaHistoriiXmlWymagaKl {
            get {
                return ResourceManager.GetString("ObslugaHistoriiXmlWymagaKl", resourceCulture);
            }
        }
        
        internal static string Od {
            get {
                return ResourceManager.GetString("Od", resourceCulture);
            }
        }
        
        internal static string Odbc_nie_obsluguje_ReadID {
            get {
                return ResourceManager.GetString("Odbc_nie_obsluguje_ReadID", resourceCulture);
            }
        }
        
        internal static string Ograniczenie {
            get {
                return ResourceManager.GetString("Ograniczenie", resourceCulture);
            }
        }
        
        internal static string OleDB_nie_obsluguje_ReadID {
            get {
                return ResourceManager.GetString("OleDB_nie_obsluguje_ReadID", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_BV_INTERSECT_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_BV_INTERSECT_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_BV_NOT_INTERSECT_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_BV_NOT_INTERSECT_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_EQUAL_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_EQUAL_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_EXISTS_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_EXISTS_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_GREATER_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_GREATER_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_GREATER_OR_EQUAL_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_GREATER_OR_EQUAL_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_IN_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_IN_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_IN_SQL_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_IN_SQL_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_LESS_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_LESS_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_LESS_OR_EQUAL_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_LESS_OR_EQUAL_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_LIKE_CI_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_LIKE_CI_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_LIKE_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_LIKE_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_NOT_EQUAL_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_NOT_EQUAL_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_NOT_EXISTS_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_NOT_EXISTS_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_NOT_IN_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_NOT_IN_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_NOT_IN_SQL_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_NOT_IN_SQL_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_NOT_LIKE_CI_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_NOT_LIKE_CI_Desc", resourceCulture);
            }
        }
        
        internal static string OP_TYPE_NOT_LIKE_Desc {
            get {
                return ResourceManager.GetString("OP_TYPE_NOT_LIKE_Desc", resourceCulture);
            }
        }
        
        internal static string Opis {
            get {
                return ResourceManager.GetString("Opis", resourceCulture);
            }
        }
        
        internal static string Parametr_funkcji_ExecuteReader {
            get {
                return ResourceManager.GetString("Parametr_funkcji_ExecuteReader", resourceCulture);
            }
        }
        
        internal static string Parametr_funkcji_GetCount_nie_ {
            get {
                return ResourceManager.GetString("Parametr_funkcji_GetCount_nie_", resourceCulture);
            }
        }
        
        internal static string Parametr_funkcji_LoadDataTable {
            get {
                return ResourceManager.GetString("Parametr_funkcji_LoadDataTable", resourceCulture);
            }
        }
        
        internal static string Parametr_funkcji_LoadScalar_ni {
            get {
                return ResourceManager.GetString("Parametr_funkcji_LoadScalar_ni", resourceCulture);
            }
        }
        
        internal static string Parametr0NieZostalDolaczon {
            get {
                return ResourceManager.GetString("Parametr0NieZostalDolaczon", resourceCulture);
            }
        }
        
        internal static string ParametrMusiBycTypuString {
            get {
                return ResourceManager.GetString("ParametrMusiBycTypuString", resourceCulture);
            }
        }
        
        internal static string ParametrNieMozeBycNullEm {
            get {
                return ResourceManager.GetString("ParametrNieMozeBycNullEm", resourceCulture);
            }
        }
        
        internal static string PC {
            get {
                return ResourceManager.GetString("PC", resourceCulture);
            }
        }
        
        internal static string Pierwsza_kolumna {
            get {
                return ResourceManager.GetString("Pierwsza_kolumna", resourceCulture);
            }
        }
        
        internal static string Pierwsza_tabela {
            get {
                return ResourceManager.GetString("Pierwsza_tabela", resourceCulture);
            }
        }
        
        internal static string Pobieranie_schemy_dla_sterowni {
            get {
                return ResourceManager.GetString("Pobieranie_schemy_dla_sterowni", resourceCulture);
            }
        }
        
        internal static string PolaczenieZBazaDanychNieZ {
            get {
                return ResourceManager.GetString("PolaczenieZBazaDanychNieZ", resourceCulture);
            }
        }
        
        internal static string PolaczenieZBazaDanychSieN {
            get {
                return ResourceManager.GetString("PolaczenieZBazaDanychSieN", resourceCulture);
            }
        }
        
        internal static string PolaczenieZBazaJestWTrans {
            get {
                return ResourceManager.GetString("PolaczenieZBazaJestWTrans", resourceCulture);
            }
        }
        
        internal static string ProbaWyczyszczeniaTransakcji {
            get {
                return ResourceManager.GetString("ProbaWyczyszczeniaTransakcji", resourceCulture);
            }
        }
        
        internal static string Procedura_CreateProviderMapTyp {
            get {
                return ResourceManager.GetString("Procedura_CreateProviderMapTyp", resourceCulture);
            }
        }
        
        internal static string PROCEDURE {
            get {
                return ResourceManager.GetString("PROCEDURE", resourceCulture);
            }
        }
        
        internal static string Provider_o_nazwie_0_nie_jest_z {
            get {
                return ResourceManager.GetString("Provider_o_nazwie_0_nie_jest_z", resourceCulture);
            }
        }
        
        internal static string Przy_modyfikacji_danych_nie_mo {
            get {
                return ResourceManager.GetString("Przy_modyfikacji_danych_nie_mo", resourceCulture);
            }
        }
        
        internal static string Przy_sprawdzaniu_modyfikacji_p {
            get {
                return ResourceManager.GetString("Przy_sprawdzaniu_modyfikacji_p", resourceCulture);
            }
        }
        
        internal static string REAL {
            get {
                return ResourceManager.GetString("REAL", resourceCulture);
            }
        }
        
        internal static string Rekord_zmodyfikowany_lub_nie_i {
            get {
                return ResourceManager.GetString("Rekord_zmodyfikowany_lub_nie_i", resourceCulture);
            }
        }
        
        internal static string RekordNieZostalUsuniety {
            get {
                return ResourceManager.GetString("RekordNieZostalUsuniety", resourceCulture);
            }
        }
        
        internal static string Relacja {
            get {
                return ResourceManager.GetString("Relacja", resourceCulture);
            }
        }
        
        internal static string RozpoczetaTranzakcjaNieZost {
            get {
                return ResourceManager.GetString("RozpoczetaTranzakcjaNieZost", resourceCulture);
            }
        }
        
        internal static string Schema {
            get {
                return ResourceManager.GetString("Schema", resourceCulture);
            }
        }
        
        internal static string Schema_danych_przekazana_do_po {
            get {
                return ResourceManager.GetString("Schema_danych_przekazana_do_po", resourceCulture);
            }
        }
        
        internal static string SchemaModelNieMozeBycPusta {
            get {
                return ResourceManager.GetString("SchemaModelNieMozeBycPusta", resourceCulture);
            }
        }
        
        internal static string SchemeColumn_CharMaxLength_DispName {
            get {
                return ResourceManager.GetString("SchemeColumn_CharMaxLength_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeColumn_DataTypeName_DispName {
            get {
                return ResourceManager.GetString("SchemeColumn_DataTypeName_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeColumn_Default_DispName {
            get {
                return ResourceManager.GetString("SchemeColumn_Default_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeColumn_ForeignKey_DispName {
            get {
                return ResourceManager.GetString("SchemeColumn_ForeignKey_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeColumn_HasDefault_DispName {
            get {
                return ResourceManager.GetString("SchemeColumn_HasDefault_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeColumn_IsIdentity_DispName {
            get {
                return ResourceManager.GetString("SchemeColumn_IsIdentity_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeColumn_Nullable_DispName {
            get {
                return ResourceManager.GetString("SchemeColumn_Nullable_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeColumn_NumericPrecision_DispName {
            get {
                return ResourceManager.GetString("SchemeColumn_NumericPrecision_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeColumn_NumericScale_DispName {
            get {
                return ResourceManager.GetString("SchemeColumn_NumericScale_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeColumn_PrimaryKey_DispName {
            get {
                return ResourceManager.GetString("SchemeColumn_PrimaryKey_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeConstraint_CheckClause_DispName {
            get {
                return ResourceManager.GetString("SchemeConstraint_CheckClause_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_AppendHtmlCell_Nie {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_AppendHtmlCell_Nie", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_AppendHtmlCell_Tak {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_AppendHtmlCell_Tak", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateHeader_Schemat_bazy_danych {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateHeader_Schemat_bazy_danych", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateSchemeHtml_Tabela_ {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateSchemeHtml_Tabela_", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateSchemeHtml_Views {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateSchemeHtml_Views", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableColumnsHtml_Columns {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableColumnsHtml_Columns", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableColumnsHtml_DEFAULT {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableColumnsHtml_DEFAULT", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableColumnsHtml_LENGTH {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableColumnsHtml_LENGTH", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableColumnsHtml_NULLABLE {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableColumnsHtml_NULLABLE", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableColumnsHtml_PRECISION {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableColumnsHtml_PRECISION", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableColumnsHtml_PrimaryKey {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableColumnsHtml_PrimaryKey", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableColumnsHtml_SCALE {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableColumnsHtml_SCALE", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableColumnsHtml_TYPE {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableColumnsHtml_TYPE", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableIndexesHtml_AUTOUPDATE {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableIndexesHtml_AUTOUPDATE", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableIndexesHtml_CLUSTERED {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableIndexesHtml_CLUSTERED", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableIndexesHtml_Indexes {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableIndexesHtml_Indexes", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableIndexesHtml_UNIQUE {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableIndexesHtml_UNIQUE", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTableRelationsHtml_Relations {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTableRelationsHtml_Relations", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTablesListHtml_COMMENT {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTablesListHtml_COMMENT", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_GenerateTablesListHtml_Nazwa {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_GenerateTablesListHtml_Nazwa", resourceCulture);
            }
        }
        
        internal static string SchemeHtmlGenerator_Tables {
            get {
                return ResourceManager.GetString("SchemeHtmlGenerator_Tables", resourceCulture);
            }
        }
        
        internal static string SchemeIndex_AutoUpdate_DispName {
            get {
                return ResourceManager.GetString("SchemeIndex_AutoUpdate_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeIndex_IsClustred_DispName {
            get {
                return ResourceManager.GetString("SchemeIndex_IsClustred_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeIndex_IsPrimaryKey_DispName {
            get {
                return ResourceManager.GetString("SchemeIndex_IsPrimaryKey_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeIndex_IsUnique_DispName {
            get {
                return ResourceManager.GetString("SchemeIndex_IsUnique_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeObject_DataBaseName_Category {
            get {
                return ResourceManager.GetString("SchemeObject_DataBaseName_Category", resourceCulture);
            }
        }
        
        internal static string SchemeObject_DataBaseName_DispName {
            get {
                return ResourceManager.GetString("SchemeObject_DataBaseName_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeObject_FullName_Category {
            get {
                return ResourceManager.GetString("SchemeObject_FullName_Category", resourceCulture);
            }
        }
        
        internal static string SchemeObject_FullName_DispName {
            get {
                return ResourceManager.GetString("SchemeObject_FullName_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeObject_Schema_Category {
            get {
                return ResourceManager.GetString("SchemeObject_Schema_Category", resourceCulture);
            }
        }
        
        internal static string SchemeObject_Schema_DispName {
            get {
                return ResourceManager.GetString("SchemeObject_Schema_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeObject_ServerName_Category {
            get {
                return ResourceManager.GetString("SchemeObject_ServerName_Category", resourceCulture);
            }
        }
        
        internal static string SchemeObject_ServerName_DispName {
            get {
                return ResourceManager.GetString("SchemeObject_ServerName_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeProcedure_Code_DispName {
            get {
                return ResourceManager.GetString("SchemeProcedure_Code_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeRelation_CascadeDelete_DispName {
            get {
                return ResourceManager.GetString("SchemeRelation_CascadeDelete_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeRelation_CascadeUpdate_DispName {
            get {
                return ResourceManager.GetString("SchemeRelation_CascadeUpdate_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeSimpleObject_Comment_Category {
            get {
                return ResourceManager.GetString("SchemeSimpleObject_Comment_Category", resourceCulture);
            }
        }
        
        internal static string SchemeSimpleObject_Comment_DispName {
            get {
                return ResourceManager.GetString("SchemeSimpleObject_Comment_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeSimpleObject_Name_Category {
            get {
                return ResourceManager.GetString("SchemeSimpleObject_Name_Category", resourceCulture);
            }
        }
        
        internal static string SchemeSimpleObject_Name_DispName {
            get {
                return ResourceManager.GetString("SchemeSimpleObject_Name_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeTable_HasPrimaryKey_DispName {
            get {
                return ResourceManager.GetString("SchemeTable_HasPrimaryKey_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeTable_IdentityColumn_DispName {
            get {
                return ResourceManager.GetString("SchemeTable_IdentityColumn_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeTable_PKConstraint_DispName {
            get {
                return ResourceManager.GetString("SchemeTable_PKConstraint_DispName", resourceCulture);
            }
        }
        
        internal static string SchemeView_Code_DispName {
            get {
                return ResourceManager.GetString("SchemeView_Code_DispName", resourceCulture);
            }
        }
        
        internal static string SMALLINT {
            get {
                return ResourceManager.GetString("SMALLINT", resourceCulture);
            }
        }
        
        internal static string SQL_RELTYPE_AND_Desc {
            get {
                return ResourceManager.GetString("SQL_RELTYPE_AND_Desc", resourceCulture);
            }
        }
        
        internal static string SQL_RELTYPE_OR_Desc {
            get {
                return ResourceManager.GetString("SQL_RELTYPE_OR_Desc", resourceCulture);
            }
        }
        
        internal static string SqlBinary {
            get {
                return ResourceManager.GetString("SqlBinary", resourceCulture);
            }
        }
        
        internal static string SqlBoolean {
            get {
                return ResourceManager.GetString("SqlBoolean", resourceCulture);
            }
        }
        
        internal static string SqlByte {
            get {
                return ResourceManager.GetString("SqlByte", resourceCulture);
            }
        }
        
        internal static string SqlBytes {
            get {
                return ResourceManager.GetString("SqlBytes", resourceCulture);
            }
        }
        
        internal static string SqlChars {
            get {
                return ResourceManager.GetString("SqlChars", resourceCulture);
            }
        }
        
        internal static string SqlDateTime {
            get {
                return ResourceManager.GetString("SqlDateTime", resourceCulture);
            }
        }
        
        internal static string SqlDecimal {
            get {
                return ResourceManager.GetString("SqlDecimal", resourceCulture);
            }
        }
        
        internal static string SqlDouble {
            get {
                return ResourceManager.GetString("SqlDouble", resourceCulture);
            }
        }
        
        internal static string SqlGuid {
            get {
                return ResourceManager.GetString("SqlGuid", resourceCulture);
            }
        }
        
        internal static string SqlInt16 {
            get {
                return ResourceManager.GetString("SqlInt16", resourceCulture);
            }
        }
        
        internal static string SqlInt32 {
            get {
                return ResourceManager.GetString("SqlInt32", resourceCulture);
            }
        }
        
        internal static string SqlInt64 {
            get {
                return ResourceManager.GetString("SqlInt64", resourceCulture);
            }
        }
        
        internal static string SqlMoney {
            get {
                return ResourceManager.GetString("SqlMoney", resourceCulture);
            }
        }
        
        internal static string SqlSingle {
            get {
                return ResourceManager.GetString("SqlSingle", resourceCulture);
            }
        }
        
        internal static string SqlString {
            get {
                return ResourceManager.GetString("SqlString", resourceCulture);
            }
        }
        
        internal static string SqlXml {
            get {
                return ResourceManager.GetString("SqlXml", resourceCulture);
            }
        }
        
        internal static string TaBazaDanychNieObslugujeK {
            get {
                return ResourceManager.GetString("TaBazaDanychNieObslugujeK", resourceCulture);
            }
        }
        
        internal static string TaBazaDanychNieObslugujeW {
            get {
                return ResourceManager.GetString("TaBazaDanychNieObslugujeW", resourceCulture);
            }
        }
        
        internal static string Tabela {
            get {
                return ResourceManager.GetString("Tabela", resourceCulture);
            }
        }
        
        internal static string Tablica_wzorcowa_nie_jest_zain {
            get {
                return ResourceManager.GetString("Tablica_wzorcowa_nie_jest_zain", resourceCulture);
            }
        }
        
        internal static string TINYINT {
            get {
                return ResourceManager.GetString("TINYINT", resourceCulture);
            }
        }
        
        internal static string UNIQUEIDENTIFIER {
            get {
                return ResourceManager.GetString("UNIQUEIDENTIFIER", resourceCulture);
            }
        }
        
        internal static string Us {
            get {
                return ResourceManager.GetString("Us", resourceCulture);
            }
        }
        
        internal static string Utw {
            get {
                return ResourceManager.GetString("Utw", resourceCulture);
            }
        }
        
        internal static string UtworzonoPowyzej100Parametr {
            get {
                return ResourceManager.GetString("UtworzonoPowyzej100Parametr", resourceCulture);
            }
        }
        
        internal static string UzylesInnegoClientParamsNiz {
            get {
                return ResourceManager.GetString("UzylesInnegoClientParamsNiz", resourceCulture);
            }
        }
        
        internal static string W_pliku_konfiguracyjnym_brak_s {
            get {
                return ResourceManager.GetString("W_pliku_konfiguracyjnym_brak_s", resourceCulture);
            }
        }
        
        internal static string WalidacjaBezpieczenstwaPolS {
            get {
                return ResourceManager.GetString("WalidacjaBezpieczenstwaPolS", resourceCulture);
            }
        }
        
        internal static string Wartosc {
            get {
                return ResourceManager.GetString("Wartosc", resourceCulture);
            }
        }
        
        internal static string WartoscMusiBycWiekszaLubR {
            get {
                return ResourceManager.GetString("WartoscMusiBycWiekszaLubR", resourceCulture);
            }
        }
        
        internal static string Widok {
            get {
                return ResourceManager.GetString("Widok", resourceCulture);
            }
        }
        
        internal static string Wiersz_skojarzony_z_entity_nie {
            get {
                return ResourceManager.GetString("Wiersz_skojarzony_z_entity_nie", resourceCulture);
            }
        }
        
        internal static string Wlasciwosc {
            get {
                return ResourceManager.GetString("Wlasciwosc", resourceCulture);
            }
        }
        
        internal static string WybranaWersjaZrodlaDanychN {
            get {
                return ResourceManager.GetString("WybranaWersjaZrodlaDanychN", resourceCulture);
            }
        }
        
        internal static string Wygenerowany_alias_pola_jest_w {
            get {
                return ResourceManager.GetString("Wygenerowany_alias_pola_jest_w", resourceCulture);
            }
        }
        
        internal static string WymaganePodanieUzytkownikaI {
            get {
                return ResourceManager.GetString("WymaganePodanieUzytkownikaI", resourceCulture);
            }
        }
        
        internal static string WymaganeUzupelnienieUzytkown {
            get {
                return ResourceManager.GetString("WymaganeUzupelnienieUzytkown", resourceCulture);
            }
        }
        
        internal static string WymaganyKonstruktorZParamet {
            get {
                return ResourceManager.GetString("WymaganyKonstruktorZParamet", resourceCulture);
            }
        }
        
        internal static string WystepujeTylkoWTejBazie {
            get {
                return ResourceManager.GetString("WystepujeTylkoWTejBazie", resourceCulture);
            }
        }
        
        internal static string WystepujeTylkoWTymKluczu {
            get {
                return ResourceManager.GetString("WystepujeTylkoWTymKluczu", resourceCulture);
            }
        }
        
        internal static string XML {
            get {
                return ResourceManager.GetString("XML", resourceCulture);
            }
        }
        
        internal static string ZadanyPoziomIzolacjiTranzak {
            get {
                return ResourceManager.GetString("ZadanyPoziomIzolacjiTranzak", resourceCulture);
            }
        }
    }
}
