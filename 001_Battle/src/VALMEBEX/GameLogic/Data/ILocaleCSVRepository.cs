// 로컬화 가능한 데이터테이블을 위한 확장 기능을 위해 Repository에 대한 interface.
// 테이블의 RootRepository에서 ILocaleCSVRepository에 대한 구현을 대신 하도록 구성.
// 기존 CSVRepository와 하는 일이 95% 비슷한 관계로 해당 CSVRepository에서 이를 구현, 지원하도록 작업.
namespace VALMEBEX.GameLogic.Data
{
	using System.Collections.Generic;

	/// <summary>
	/// T must be LocaleCSVData or derive from it.
	/// </summary>
	public interface ILocaleCSVRepository<T> where T : LocaleCSVData
	{
		void SetLocaleInfo( string suffix, string localeFileName, IEnumerable<string> columns );
		/// <summary>
		/// LocaleQuery and DefaultLocaleText take the base LocaleCSVData rather than T.
		/// </summary>
		void ApplyLocale( T csv );
		// csv.columnName = csv.columnName_한글.
		string LocaleQuery( LocaleCSVData sourceCSV );

		// csv.columnName의 내용을 단순히 복제. csv.columnName = csv.columnName.
		string DefaultLocaleText( LocaleCSVData sourceCSV, string column );
	}
}
