/*
 * Update outcome codes with explicit values 0 to 2, each carrying a user-facing Russian message in
 * its Description attribute.
 */
using System.ComponentModel;

namespace DRARITEC.Market
{
	public enum UpdateStatus
	{
		[Description("Обновление прошло успешно")]
		Success = 0,

		[Description("Сервер недоступен. Попробуйте позже.")]
		DownloadManifestFailed = 1,

		[Description("Ошибка загрузки. Проверьте соединение и попробуйте заново.")]
		DownloadResourcesFailed = 2
	}
}
