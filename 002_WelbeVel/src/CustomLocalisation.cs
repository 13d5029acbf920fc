/*
 * Replaces a UI Text label's content with a string chosen by the device's system language whenever
 * the component is enabled. OnEnable maps the language to an index from 0 to 9, then reads either
 * the built-in Override array or the serialized Text array at that index, depending on
 * OverrideText. A null or empty result leaves the label's existing text untouched.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CustomLocalisation : MonoBehaviour {

	/// <summary>
	/// Per-language strings in the switch's index order; when OverrideText is false this array must
	/// have an entry at the chosen index, or indexing throws.
	/// </summary>
	public string[] Text;
	/// <summary>
	/// When true, the built-in Override strings are used and the Text array is ignored.
	/// </summary>
	public bool OverrideText;

	/// <summary>
	/// Ten permission-request messages, one per supported language, ordered to match the indices
	/// assigned in OnEnable's switch.
	/// </summary>
	string[] Override = {
//		English
"We request you our permissions to save game update file in your SD card device, based on Android Permissions Policy. \n \n [Photo, Media, File Access] Permissions include SD card permissions. The permissions are not used for other purposes and protect your privacy other than gaming. \n \n You can also give permission in the app settings of Age of Pirates. \n \n *The name in [] may vary slightly depending upon your device type.",

//		French
"Nous vous demandons à nos autorisations d'enregistrer le fichier de mise à jour du jeu votre appareil de carte SD, basée sur la politique Android Autorisations. \n \n [Photo, médias, accès aux fichiers] Les autorisations comprennent la carte SD autorisations. Les autorisations ne sont pas utilisées à d'autres fins et protéger votre vie privée autre que les jeux. \n \n Vous pouvez également donner l'autorisation dans les paramètres de l'application de Age of Pirates. \n \n * Le nom [] peut varier légèrement en fonction de votre type d'appareil.",

//		German
"Wir bitten Sie, unsere Rechte Spiel-Update-Datei speichern in SD-Karten-Gerät, basierend auf Android Berechtigungen Politik. \n \n [Foto, Medien, Dateien] Berechtigungen umfassen SD-Karte Berechtigungen. Die Berechtigungen werden nicht für andere Zwecke verwendet und schützen Sie Ihre Privatsphäre anderer als Gaming. \n \n Sie können auch die Erlaubnis in den App-Einstellungen von Age of Pirates geben. \n \n * Der Name in [] kann leicht in Abhängigkeit von Ihrem Gerätetyp variiert.",

//		Spanish
"Le solicitamos a nuestros permisos para guardar el archivo de actualización del juego en su dispositivo de tarjeta SD, basado en Android Política de Permisos. \n \n [Foto, medios de comunicación, acceso a archivos] Los permisos incluyen la tarjeta SD permisos. Los permisos no se utilizan para otros fines y proteger su privacidad aparte de apostar. \n \n También se puede dar el permiso en la configuración de aplicaciones de edad de piratas. \n \n * El nombre en [] puede variar ligeramente dependiendo de su tipo de dispositivo.",

//		Portuguese
"Pedimos que nossos permissões para salvar o arquivo de atualização do jogo em o dispositivo de cartão SD, baseado em Android Política de permissões. \n \n [Foto, Mídia, acesso a arquivos] As permissões incluem cartão SD permissões. As permissões não são utilizados para outros fins e proteger sua privacidade diferente de jogos. \n \n Você também pode dar permissão nas configurações de aplicativos de Age of Pirates. \n \n * O nome em [] podem variar ligeiramente dependendo do seu tipo de dispositivo.",

//		Russian
"Мы просим вас наши разрешения сейв файл обновления в устройство SD-карты, на основе Android политики разрешений. \n \n [Фото, СМИ, доступ к файлам] Право доступ включает SD-карту разрешения. Разрешения не используются для других целей и защитить вашу частную жизнь, кроме игр. \n \n Вы также можете дать разрешение в настройках приложения в Корсары. \n \n * Имя в [] может незначительно отличаться в зависимости от типа вашего устройства.",

//		Korean
"우리는에 게임 업데이트 파일을 저장하기 위해 당신에게 우리의 권한을 요청할 안드로이드 권한 정책에 따라 SD 카드 장치. \n \n [사진, 미디어, 파일 액세스] 권한 SD 카드를 포함 권한. 권한은 다른 목적으로 사용되지 않습니다 및 게임 이외의 개인 정보를 보호합니다. \n \n 또한 해적의 시대의 응용 프로그램 설정에서 권한을 부여 할 수 있습니다. \n \n * []의 이름은 장치 유형에 따라 약간 다를 수 있습니다.",

//		Italian
"Vi chiediamo i nostri permessi di salvare file di aggiornamento del gioco il dispositivo della scheda SD, basato su Android politica Autorizzazioni. \n \n [Foto, Media, di accesso File] Permessi includono SD card permessi. Le autorizzazioni non vengono utilizzati per altri scopi e proteggere la vostra privacy diversa da gioco. \n \n Si può anche dare il permesso nelle impostazioni dell'applicazione di Age of Pirates. \n \n * Il nome di [] può variare leggermente a seconda del tipo di dispositivo.",

//		Turkish
"Biz oyun güncelleme dosyasını kaydetmek için size bizim izni isteyecek Android İzinleri Politikası dayalı SD kart cihazı. \n \n [Fotoğraf, Medya, Dosya Erişim] İzinleri SD kart dahil izinleri. izinler başka amaçlar için kullanılmaz ve oyun dışında gizliliğinizi korumak. \n \n Ayrıca Korsanlar Çağı uygulama ayarlarından izin verebilir. \n \n * [] Içinde adı aygıt tipine bağlı olarak biraz değişebilir.",

//		Japanese
"私たちはあなたの中にゲームのアップデートファイルを保存するために私たちの権限を要求しますAndroidの権限ポリシーに基づいて、あなたのSDカードデバイス、。 \n \n [写真、メディア、ファイルアクセス]権限は、SDカードを含めますパーミッション。権限は、他の目的のために使用されていませんそしてゲーム以外のあなたのプライバシーを保護します。 \n \n あなたはまた、海賊の年齢のアプリの設定で許可を与えることができます。 \n \n * []内の名前は、お使いのデバイスの種類に応じて多少異なる場合があります。"

	};

	/// <summary>
	/// Runs on every enable, so the label is localized again each time the object is shown.
	/// </summary>
	void OnEnable () {
		// This local variable shadows the Text field, so the field is reached as this.Text below;
		// without a Text component the method does nothing.
		Text Text = GetComponent<Text> ();
		if (Text == null)
			return;

		SystemLanguage systemLanguage = Application.systemLanguage;
		string overrideText = string.Empty;

		// Starting at 0 means any language not listed in the switch, such as Chinese, falls back
		// to entry 0, the English message in Override.
		int index = 0;

		// Example: SystemLanguage.Russian gives index 5, selecting the Russian Override string or
		// Text[5].
		switch(systemLanguage)
		{
		case SystemLanguage.English:
			index = 0;
			break;
		
		case SystemLanguage.French:
			index = 1;
			break;
		
		case SystemLanguage.German:
			index = 2;
			break;
		
		case SystemLanguage.Spanish:
			index = 3;
			break;
		
		case SystemLanguage.Portuguese:
			index = 4;
			break;
		
		case SystemLanguage.Russian:
			index = 5;
			break;
		
		case SystemLanguage.Korean:
			index = 6;
			break;
		
		case SystemLanguage.Italian:
			index = 7;
			break;

		case SystemLanguage.Turkish:
			index = 8;
			break;
		
		case SystemLanguage.Japanese:
			index = 9;
			break;
		}

		// Both sources share one index, so the Text array should follow the same language order as
		// Override.
		if (OverrideText) {
			overrideText = Override [index];
		} else {
			overrideText = this.Text [index];
		}

		// Skipping empty strings lets the Text array leave some languages blank so the label keeps
		// its authored text for them.
		if (!String.IsNullOrEmpty(overrideText)) {
			Text.text = overrideText;
		}
	}

}
