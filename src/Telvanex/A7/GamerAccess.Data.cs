namespace Telvanex.A7
{
    /// <summary>
    /// The game's level and dictionary data, as text in the formats Main.LoadGameData and
    /// Main.LoadDefinitions read.
    /// </summary>
    public partial class GamerAccess
    {
        /// <summary>
        /// Made on first use and shared from then on.
        /// </summary>
        public static GamerAccess instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GamerAccess();
                }
                return _instance;
            }
        }

        /// <summary>
        /// US levels, one a line: pack,level,letters,star word ("0" for none),solutions... Letters
        /// per pack follow Main.MaxLettersForPack (3, then 4 for packs 2-3, then 5). Pack 1 holds
        /// the tutorial's WIN, CUP and CAT (AT first) bowls, pack 2 level 2 the star word CAFE, and
        /// from pack 4 on every word has at least three letters. The last two packs are the voodoo
        /// and the final packs.
        /// </summary>
        public readonly string alphaOne = levels;

        /// <summary>
        /// Levels for GB, CA and AU: the US levels with British spellings (ODOUR for ODOR).
        /// </summary>
        public readonly string alphaTwo = levels.Replace(",ODOR", ",ODOUR");

        const string levels = @"1,1,WIN,0,IN,WIN
1,2,PUC,0,UP,CUP
1,3,TAC,0,AT,CAT,ACT
1,4,PTO,0,TO,OPT,POT,TOP
1,5,REA,0,ARE,EAR,ERA
1,6,NEO,0,NO,ON,EON,ONE
1,7,GDO,0,DO,GO,DOG,GOD
2,1,TSPO,0,TO,POT,TOP,POST,POTS,SPOT,STOP,TOPS
2,2,EFAC,CAFE,ACE,CAFE,FACE
2,3,NIRA,0,AN,IN,AIR,RAN,RAIN
3,1,TEHA,0,AT,EAT,HAT,TEA,THE,HATE,HEAT
3,2,MELI,0,ME,ELM,LIE,LIME,MILE
3,3,LDGO,0,DO,GO,DOG,GOD,LOG,OLD,GOLD
3,4,MRWA,0,AM,ARM,RAM,RAW,WAR,WARM
3,5,NBEA,0,AN,BE,BAN,NAB,BANE,BEAN
3,6,SHIF,0,HI,IF,IS,HIS,FISH
3,7,NUEM,0,ME,EMU,MEN,MENU
4,1,ETSNO,0,ONE,SET,TEN,TOE,NEST,NOSE,NOTE,TONE,NOTES,ONSET,STONE,TONES
4,2,UDORO,0,DUO,OUR,ROD,DOOR,DOUR,ODOR
4,3,DBARE,0,ARE,BAD,BED,EAR,RED,BARE,BEAD,BEAR,DARE,DEAR,READ,BEARD,BREAD
5,1,SRUCE,0,CUE,RUE,SUE,USE,CURE,RUSE,SURE,USER,CURSE
5,2,TOSHG,0,GOT,HOG,HOT,GOSH,HOST,SHOT,GHOST
6,1,NIART,0,AIR,ANT,ART,RAT,TAN,TIN,RAIN,RANT,TRAIN
6,2,SEMOH,0,HEM,HOE,HOME,HOSE,MESH,SHOE,SOME,HOMES
";

        /// <summary>
        /// Definitions, one word a line in lower case: wort=word, an optional from=source, then
        /// each form=part of speech followed by its def=definition parts, all joined by "***".
        /// Most words of packs 1-3 have an entry (not EON, NAB, BANE, POTS, TOPS); most of the later
        /// packs' words have none.
        /// </summary>
        public readonly string betaOne = @"wort=in***form=preposition***def=Inside a place or thing; within.***form=adverb***def=Into a place from outside.
wort=win***from=Letter Soup Kitchen Dictionary***form=verb***def=To come first in a game or contest.***def=To gain something by effort.***form=noun***def=A victory.
wort=up***form=adverb***def=Toward a higher place or position.
wort=cup***form=noun***def=A small open bowl with a handle, used for drinking.***form=verb***def=To form the hands into the shape of a cup.
wort=at***form=preposition***def=In or near a place or time.
wort=cat***form=noun***def=A small furry animal with whiskers, often kept as a pet.
wort=act***form=noun***def=A thing done; a deed.***def=A part of a play.***form=verb***def=To take action.
wort=to***form=preposition***def=In the direction of; toward.
wort=opt***form=verb***def=To make a choice.
wort=pot***form=noun***def=A deep round container used for cooking.
wort=top***form=noun***def=The highest part of something.
wort=are***form=verb***def=Present tense of be, used with you, we and they.
wort=ear***form=noun***def=The part of the body used for hearing.
wort=era***form=noun***def=A long period of history.
wort=no***form=adverb***def=Used to give a negative answer.
wort=on***form=preposition***def=Resting upon the surface of.
wort=one***form=number***def=The first and smallest whole number.
wort=do***form=verb***def=To carry out an action.
wort=go***form=verb***def=To move from one place to another.
wort=dog***form=noun***def=A loyal four-legged animal that barks.
wort=god***form=noun***def=A being worshipped as having power over nature.
wort=post***form=noun***def=A strong upright piece of wood or metal.***def=Letters and parcels sent by mail.
wort=spot***form=noun***def=A small round mark.***form=verb***def=To notice or see.
wort=stop***form=verb***def=To come to an end; to cease moving.***form=noun***def=A place where a bus or train halts.
wort=ace***form=noun***def=A playing card with a single mark.***def=A person who is very good at something.
wort=cafe***from=Letter Soup Kitchen Dictionary***form=noun***def=A small restaurant serving light meals and drinks.
wort=face***form=noun***def=The front part of the head.***form=verb***def=To turn toward.
wort=an***form=article***def=Used instead of a before a vowel sound.
wort=air***form=noun***def=The mixture of gases we breathe.
wort=ran***form=verb***def=Past tense of run.
wort=rain***form=noun***def=Water falling from the clouds in drops.
wort=eat***form=verb***def=To take food into the mouth and swallow it.
wort=hat***form=noun***def=A covering for the head.
wort=tea***form=noun***def=A hot drink made by soaking dried leaves in water.
wort=the***form=article***def=Used before a noun that is already known.
wort=hate***form=verb***def=To dislike very strongly.
wort=heat***form=noun***def=The quality of being hot.***form=verb***def=To make warm or hot.
wort=me***form=pronoun***def=The one who is speaking.
wort=elm***form=noun***def=A tall shade tree with rough leaves.
wort=lie***form=verb***def=To rest flat.***def=To say something untrue.
wort=lime***form=noun***def=A small green citrus fruit.
wort=mile***form=noun***def=A distance of 5,280 feet.
wort=log***form=noun***def=A length cut from a tree trunk.
wort=old***form=adjective***def=Having lived or existed for a long time.
wort=gold***form=noun***def=A soft yellow precious metal.
wort=am***form=verb***def=Present tense of be, used with I.
wort=arm***form=noun***def=The limb between the shoulder and the hand.
wort=ram***form=noun***def=A male sheep.
wort=raw***form=adjective***def=Not cooked.
wort=war***form=noun***def=Armed fighting between nations.
wort=warm***form=adjective***def=Pleasantly hot.
wort=be***form=verb***def=To exist.
wort=ban***form=verb***def=To forbid officially.
wort=bean***form=noun***def=An edible seed that grows in a pod.
wort=hi***form=interjection***def=A friendly greeting.
wort=if***form=conjunction***def=On the condition that.
wort=is***form=verb***def=Present tense of be, used with he, she and it.
wort=his***form=pronoun***def=Belonging to him.
wort=fish***form=noun***def=An animal that lives and breathes in water.***form=verb***def=To try to catch fish.
wort=emu***form=noun***def=A large Australian bird that cannot fly.
wort=men***form=noun***def=Plural of man.
wort=menu***from=Letter Soup Kitchen Dictionary***form=noun***def=A list of the dishes served in a restaurant.
wort=stone***form=noun***def=A small piece of rock.
wort=note***form=noun***def=A short written message.***def=A single musical sound.
wort=door***form=noun***def=A panel that opens and closes the way into a room or building.
wort=odor***form=noun***def=A smell, especially an unpleasant one.
wort=odour***form=noun***def=British spelling of odor; a smell.
wort=bread***form=noun***def=A food baked from flour, water and yeast.
wort=beard***form=noun***def=Hair growing on the chin and cheeks.
wort=curse***form=noun***def=A magic spell meant to bring harm.***form=verb***def=To wish harm upon.
wort=ghost***form=noun***def=The spirit of a dead person.
wort=train***form=noun***def=A line of railway cars pulled by an engine.***form=verb***def=To teach a skill by practice.
wort=home***form=noun***def=The place where one lives.
";
    }
}
