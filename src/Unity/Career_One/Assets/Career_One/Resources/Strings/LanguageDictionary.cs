/*
 * Maps English UI text keys to display text in English, Spanish or Portuguese through one static
 * dictionary that SetLanguage rebuilds. Each language block adds the same 83 keys. Adding a key
 * twice within a block throws, because Dictionary.Add rejects duplicates. Keys compare
 * case-sensitively and must match exactly, including embedded newlines.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LanguageDictionary {
	
	/// <summary>
	/// Replaced, not cleared, on each SetLanguage call, so code holding the earlier instance keeps
	/// the old translations.
	/// </summary>
	public static Dictionary<string, string> stringList = new Dictionary<string, string> ();
	
	public static void SetLanguage (SystemLanguage lang) {

		// The check reads the device language, not the argument. Passing Spanish on a French
		// device yields English, while passing French on a Spanish device matches no block and
		// leaves the dictionary empty.
		if (Application.systemLanguage != SystemLanguage.English && Application.systemLanguage != SystemLanguage.Portuguese && Application.systemLanguage != SystemLanguage.Spanish) {
			lang = SystemLanguage.English;	
		}

		// A fresh dictionary is needed because Add throws on an existing key, so refilling the old
		// one on a second call would fail at the first entry.
		stringList = new Dictionary<string, string> ();

		// Unknown also falls back to English. The three blocks are separate ifs, but at most one
		// matches because lang holds one value.
		if (lang == SystemLanguage.English || lang == SystemLanguage.Unknown) {

			// Character names; Machete, Tomahawk, Evbetec and Torverel keep the same text in all
			// three languages.
			stringList.Add ("Sheriff", "Sheriff");
			stringList.Add ("Machete", "Machete");
			stringList.Add ("Dancer", "Dancer");
			stringList.Add ("Butcher", "Butcher");
			stringList.Add ("Tomahawk", "Tomahawk");
			stringList.Add ("Gunslinger", "Gunslinger");
			stringList.Add ("Cowboy", "Cowboy");
			stringList.Add ("Cowgirl", "Cowgirl");
			stringList.Add ("Chief", "Chief");
			stringList.Add ("Blondie", "Blondie");
			stringList.Add ("Blacksmith", "Blacksmith");
			stringList.Add ("Miner", "Miner");
			stringList.Add ("Evbetec", "Evbetec");
			stringList.Add ("Torverel", "Torverel");

			// Menu labels. Keys containing \n must be looked up with that newline, and the
			// translations keep a line break in the same place.
			stringList.Add ("Downtown", "Downtown");
			stringList.Add ("Bank", "Bank");
			stringList.Add ("TAP TO START", "TAP TO START");
			stringList.Add ("YES", "YES");
			stringList.Add ("NO", "NO");
			stringList.Add ("START", "START");
			stringList.Add ("SETTINGS", "SETTINGS");
			stringList.Add ("CREATED BY:", "CREATED BY:");
			stringList.Add ("ENABLE\nSHADOWS", "ENABLE\nSHADOWS");
			stringList.Add ("DISABLE\nSHADOWS", "DISABLE\nSHADOWS");
			stringList.Add ("ENABLE\nAUDIO", "ENABLE\nAUDIO");
			stringList.Add ("DISABLE\nAUDIO", "DISABLE\nAUDIO");
			stringList.Add ("JOURNAL", "JOURNAL");
			stringList.Add ("NEW QUESTS!!!", "NEW QUESTS!!!");

			// Quest fragments are stored as separate short keys, with verbs and object nouns
			// apart, so each needs its own lookup.
			stringList.Add ("Kill", "Kill");
			stringList.Add ("Destroy", "Destroy");
			stringList.Add ("Die on a bear trap", "Die on a bear trap");
			stringList.Add ("Explode", "Explode");
			stringList.Add ("Clear", "Clear");
			stringList.Add ("Get kicked by a horse", "Get kicked by a horse");
			stringList.Add ("cactus", "cactus");
			stringList.Add ("boxes", "boxes");
			stringList.Add ("barrels", "barrels");
			stringList.Add ("scenarios", "scenarios");

			// In-game and results screen labels. Translations do not keep the key's case, as when
			// Level maps to NIVEL or Fase.
			stringList.Add ("WATCH!", "WATCH!");
			stringList.Add ("REVIVE", "REVIVE");
			// A long prompt stored as one whole-sentence key, unlike the quest fragments.
			stringList.Add ("Watch a video to open the gold chest!", "Watch a video to open the gold chest!");
			stringList.Add ("Level", "Level");
			// GAME OVER becomes FIN in Spanish and MORTO! in Portuguese, so text length varies
			// widely between languages.
			stringList.Add ("GAME OVER", "GAME OVER");
			stringList.Add ("DUEL", "DUEL");
			stringList.Add ("WANTED!", "WANTED!");
			stringList.Add ("QUESTS", "QUESTS");
			stringList.Add ("GOLD", "GOLD");
			stringList.Add ("Levels", "LevelS");
			stringList.Add ("DOUBLE GOLD!!!", "DOUBLE GOLD!!!");

			// Fragments of the end-of-match summary. Words such as was or killed are keys on their
			// own, so no sentence order is fixed here.
			stringList.Add ("DIED ON", "DIED ON");
			stringList.Add ("BUT HAD BEEN TO", "BUT HAD BEEN TO");
			stringList.Add ("BEST", "BEST");
			stringList.Add ("BUT BROKE A RECORD!", "BUT BROKE A RECORD!");
			stringList.Add ("JUST ARRIVED AND GOT KILLED!", "JUST ARRIVED AND GOT KILLED!");
			stringList.Add ("got", "got");
			stringList.Add ("killed", "killed");
			stringList.Add ("and", "and");
			stringList.Add ("as reward", "as reward");
			stringList.Add ("was", "was");
			stringList.Add ("a hero", "a hero");
			stringList.Add ("a heroine", "a heroine");
			stringList.Add ("a monster", "a monster");
			stringList.Add ("an incompetent", "an incompetent");
			stringList.Add ("a coward", "a coward");
			stringList.Add ("a good man", "a good man");
			stringList.Add ("a good woman", "a good woman");
			// the and the2 both give The in English but differ in Spanish (El, La) and Portuguese
			// (O, A). Picking the right key therefore matters even though English shows no
			// difference.
			stringList.Add ("the", "The");
			stringList.Add ("the2", "The");
			// The opposite case: a and an differ in English but both give un in Spanish and um in
			// Portuguese.
			stringList.Add ("a", "a");
			stringList.Add ("an", "an");
			stringList.Add ("bandit", "bandit");
			stringList.Add ("bandits", "bandits");
			// no bandits has its own key because the translations put the singular after the
			// negative, as in ningún bandido.
			stringList.Add ("no bandits", "no bandits");
			stringList.Add ("innocent", "innocent");
			stringList.Add ("innocents", "innocents");
			stringList.Add ("no innocents", "no innocents");
			stringList.Add ("POWER", "POWER");
			stringList.Add ("RANGE", "RANGE");
			stringList.Add ("LIVES", "LIVES");
			stringList.Add ("coins", "coins");
			// The Spanish and Portuguese values for HOLD TO AIM add a line break that the English
			// value lacks.
			stringList.Add ("HOLD TO AIM", "HOLD TO AIM");
			stringList.Add ("SWIPE TO MOVE", "SWIPE TO MOVE");
			stringList.Add ("TAP TO SHOOT", "TAP TO SHOOT");

		}

		// Spanish block, entered only when lang is Spanish after the device-language check above.
		if (lang == SystemLanguage.Spanish) {

			// Entries follow the English block's order group by group, which makes a missing
			// translation easy to spot.
			stringList.Add ("Sheriff", "Sherif");
			stringList.Add ("Machete", "Machete");
			stringList.Add ("Dancer", "Bailarina");
			stringList.Add ("Butcher", "Carnicero");
			stringList.Add ("Tomahawk", "Tomahawk");
			stringList.Add ("Gunslinger", "Pistolero");
			stringList.Add ("Cowboy", "Vaquero");
			stringList.Add ("Cowgirl", "Vaquera");
			stringList.Add ("Chief", "Cacique");
			stringList.Add ("Blondie", "Rubia");
			stringList.Add ("Blacksmith", "Herrero");
			stringList.Add ("Miner", "Minero");
			stringList.Add ("Evbetec", "Evbetec");
			stringList.Add ("Torverel", "Torverel");

			stringList.Add ("Downtown", "Centro");
			stringList.Add ("Bank", "Banco");
			stringList.Add ("TAP TO START", "TOCA PARA INICIAR");
			stringList.Add ("YES", "SI");
			stringList.Add ("NO", "NO");
			stringList.Add ("START", "INICIAR");
			stringList.Add ("SETTINGS", "AJUSTES");
			stringList.Add ("CREATED BY:", "CREADO POR:");
			stringList.Add ("ENABLE\nSHADOWS", "MOSTRAR\nSOMBRAS");
			stringList.Add ("DISABLE\nSHADOWS", "OCULTAR\nSOMBRAS");
			stringList.Add ("ENABLE\nAUDIO", "HABILITAR\nAUDIO");
			stringList.Add ("DISABLE\nAUDIO", "INHABILITAR\nAUDIO");
			stringList.Add ("JOURNAL", "DIARIO");
			stringList.Add ("NEW QUESTS!!!", "MÁS MISIONES!!!");

			stringList.Add ("Kill", "Matar");
			stringList.Add ("Destroy", "Destruir");
			stringList.Add ("Die on a bear trap", "Morir en una trampa de oso");
			stringList.Add ("Explode", "Explodir");
			stringList.Add ("Clear", "Pasar");
			stringList.Add ("Get kicked by a horse", "Sea golpeado por un cavallo");
			stringList.Add ("cactus", "cactus");
			stringList.Add ("boxes", "cajas");
			stringList.Add ("barrels", "barriles");
			stringList.Add ("scenarios", "escenarios");

			stringList.Add ("WATCH!", "ASISTIR!");
			stringList.Add ("REVIVE", "REVIVIR");
			stringList.Add ("Watch a video to open the gold chest!", "Mira un video para abrir el baúl de oro!");
			stringList.Add ("Level", "NIVEL");
			stringList.Add ("GAME OVER", "FIN");
			stringList.Add ("DUEL", "DUELO");
			stringList.Add ("WANTED!", "PROCURADO!");
			stringList.Add ("QUESTS", "MISIONES");
			stringList.Add ("GOLD", "PLATA");
			stringList.Add ("Levels", "NIVELES");
			stringList.Add ("DOUBLE GOLD!!!", "DOBLE PLATA!!!");

			stringList.Add ("DIED ON", "MUERTO EN");
			stringList.Add ("BUT HAD BEEN TO", "PERO HA ESTADO EN");
			stringList.Add ("BEST", "MEJOR");
			stringList.Add ("BUT BROKE A RECORD!", "PERO LOGRÓ UN RÉCORD!");
			stringList.Add ("JUST ARRIVED AND GOT KILLED!", "LLEGÓ Y MURIÓ!");
			stringList.Add ("got", "ganó");
			stringList.Add ("killed", "mató");
			stringList.Add ("and", "y");
			stringList.Add ("as reward", "como recompensa");
			stringList.Add ("was", "fue");
			stringList.Add ("a hero", "un heroi");
			stringList.Add ("a heroine", "una heroína");
			stringList.Add ("a monster", "un monstro");
			stringList.Add ("an incompetent", "un incompetente");
			stringList.Add ("a coward", "un covarde");
			stringList.Add ("a good man", "un hombre bueno");
			stringList.Add ("a good woman", "una mujer buena");
			stringList.Add ("the", "El");
			stringList.Add ("the2", "La");
			stringList.Add ("a", "un");
			stringList.Add ("an", "un");
			stringList.Add ("bandit", "bandido");
			stringList.Add ("bandits", "bandidos");
			stringList.Add ("no bandits", "ningún bandido");
			stringList.Add ("innocent", "inocente");
			stringList.Add ("innocents", "inocentes");
			stringList.Add ("no innocents", "ningún inocente");
			stringList.Add ("POWER", "FUERZA");
			stringList.Add ("RANGE", "DISTANCIA");
			stringList.Add ("LIVES", "VIDAS");
			stringList.Add ("coins", "MONEDAS");
			stringList.Add ("HOLD TO AIM", "PRESIONAR\nPARA APUNTAR");
			stringList.Add ("SWIPE TO MOVE", "DESLIZAR PARA MOVER");
			stringList.Add ("TAP TO SHOOT", "TOQUE PARA DISPARAR");

		}

		// Portuguese block. Here the innocent entries come before the bandit entries, which does
		// not matter because lookups go by key, not by order.
		if (lang == SystemLanguage.Portuguese) {

			stringList.Add ("Sheriff", "Xerife");
			stringList.Add ("Machete", "Machete");
			stringList.Add ("Dancer", "Dançarina");
			stringList.Add ("Butcher", "Açougueiro");
			stringList.Add ("Tomahawk", "Tomahawk");
			stringList.Add ("Gunslinger", "Pistoleiro");
			stringList.Add ("Cowboy", "Vaqueiro");
			stringList.Add ("Cowgirl", "Vaqueira");
			stringList.Add ("Chief", "Cacique");
			stringList.Add ("Blondie", "Mocinha");
			stringList.Add ("Blacksmith", "Ferreiro");
			stringList.Add ("Miner", "Mineiro");
			stringList.Add ("Evbetec", "Evbetec");
			stringList.Add ("Torverel", "Torverel");

			stringList.Add ("Downtown", "Centro");
			stringList.Add ("Bank", "Banco");
			stringList.Add ("TAP TO START", "TOQUE PARA INICIAR");
			stringList.Add ("YES", "SIM");
			stringList.Add ("NO", "NÂO");
			stringList.Add ("START", "INICIAR");
			stringList.Add ("SETTINGS", "AJUSTES");
			stringList.Add ("CREATED BY:", "CRIADO POR:");
			stringList.Add ("ENABLE\nSHADOWS", "LIGAR\nSOMBRAS");
			stringList.Add ("DISABLE\nSHADOWS", "DESLIGAR\nSOMBRAS");
			stringList.Add ("ENABLE\nAUDIO", "LIGAR\nÁUDIO");
			stringList.Add ("DISABLE\nAUDIO", "DESLIGAR\nÁUDIO");
			stringList.Add ("JOURNAL", "JORNAL");
			stringList.Add ("NEW QUESTS!!!", "MAIS MISSÕES!!!");

			stringList.Add ("Kill", "Mate");
			stringList.Add ("Destroy", "Destrua");
			stringList.Add ("Die on a bear trap", "Morra numa armadilha");
			stringList.Add ("Explode", "Exploda");
			stringList.Add ("Clear", "Passe");
			// Translations need not be word for word: this long English key maps to a much shorter
			// Portuguese phrase.
			stringList.Add ("Get kicked by a horse", "Tome um coice");
			stringList.Add ("cactus", "cactos");
			stringList.Add ("boxes", "caixas");
			stringList.Add ("barrels", "barris");
			stringList.Add ("scenarios", "fases");

			stringList.Add ("WATCH!", "ASSISTIR!");
			stringList.Add ("REVIVE", "REVIVER");
			stringList.Add ("Watch a video to open the gold chest!", "Assista um vídeo para abrir o baú de ouro!");
			// Level maps to Fase and Levels to FASES, so the singular and plural values differ in
			// case as well as in number.
			stringList.Add ("Level", "Fase");
			stringList.Add ("GAME OVER", "MORTO!");
			stringList.Add ("DUEL", "DUELO");
			stringList.Add ("WANTED!", "PROCURADO!");
			stringList.Add ("QUESTS", "MISSÕES");
			stringList.Add ("GOLD", "OURO");
			stringList.Add ("Levels", "FASES");
			stringList.Add ("DOUBLE GOLD!!!", "DOBRAR O OURO!");

			stringList.Add ("DIED ON", "FALECEU NA");
			stringList.Add ("BUT HAD BEEN TO", "MAS JÁ ESTEVE NA");
			stringList.Add ("BEST", "MELHOR");
			stringList.Add ("BUT BROKE A RECORD!", "MAS BATEU UM RECORDE!");
			stringList.Add ("JUST ARRIVED AND GOT KILLED!", "MAL CHEGOU E JÁ MORREU!");
			stringList.Add ("got", "conseguiu");
			stringList.Add ("killed", "matou");
			stringList.Add ("and", "e");
			stringList.Add ("as reward", "como recompensa");
			stringList.Add ("was", "foi");
			stringList.Add ("a hero", "um herói");
			stringList.Add ("a heroine", "uma heroína");
			stringList.Add ("a monster", "um monstro");
			stringList.Add ("an incompetent", "um incompetente");
			stringList.Add ("a coward", "um covarde");
			stringList.Add ("a good man", "um bom homem");
			stringList.Add ("a good woman", "uma boa mulher");
			stringList.Add ("the", "O");
			stringList.Add ("the2", "A");
			stringList.Add ("a", "um");
			stringList.Add ("an", "um");
			stringList.Add ("innocent", "inocente");
			stringList.Add ("innocents", "inocentes");
			stringList.Add ("no innocents", "nenhum inocente");
			stringList.Add ("bandit", "bandido");
			stringList.Add ("bandits", "bandidos");
			stringList.Add ("no bandits", "nenhum bandido");
			stringList.Add ("POWER", "FORÇA");
			stringList.Add ("RANGE", "ALCANCE");
			stringList.Add ("LIVES", "VIDAS");
			stringList.Add ("coins", "MOEDAS");
			stringList.Add ("HOLD TO AIM", "SEGURE\nPARA MIRAR");
			stringList.Add ("SWIPE TO MOVE", "ARRASTE PARA ANDAR");
			stringList.Add ("TAP TO SHOOT", "TOQUE PARA ATIRAR");
		}
	}
}
