/*
 * Fills a UI Text component with a randomly chosen pair of newspaper stories when the object
 * starts. Awake draws two random indices and caches the Text component. Start maps the first index
 * to one of 18 headline and body pairs and the second to one of 6, then writes both into the Text.
 * Awake runs before Start, which is why the indices and the component are ready when the switches
 * read them. Each pick happens once per instance, so the page stays the same for the object's
 * lifetime.
 */
using UnityEngine;
using UnityEngine.UI;
public class StoryController : MonoBehaviour
{
    /// <summary>
    /// Index into the first story table; Awake sets it to 0–17, which matches the case labels 0 to
    /// 17 in Start.
    /// </summary>
    private int storyPool;
    /// <summary>
    /// Index into the second story table; Awake sets it to 0–5, which matches the case labels 0 to
    /// 5 in Start.
    /// </summary>
    private int storyPool2;
    /// <summary>
    /// Headline and body of the first story are always set together by the same case, so a headline
    /// is never shown with another case's body.
    /// </summary>
    private string headLine;
    /// <summary>
    /// Headline and body of the second story, filled the same way by the second switch.
    /// </summary>
    private string headLine2;
    private string story;
    private string story2;
    /// <summary>
    /// Text component on this same GameObject that receives the composed page; if none is attached,
    /// GetComponent returns null and Start throws on its first assignment.
    /// </summary>
    Text myText;

    /// <summary>
    /// Chooses both stories and caches the Text before any Start runs.
    /// </summary>
    void Awake()
    {
        // The int overload of Random.Range excludes its upper bound, so 18 yields 0 to 17, one
        // value per case below. If the bound is raised without adding cases, the extra values fall
        // into default.
        storyPool = Random.Range(0, 18);
        // The same rule applies here: 6 yields 0 to 5, one value for each of the six second-table
        // cases.
        storyPool2 = Random.Range(0, 6);
        myText = GetComponent<Text>();
    }

    /// <summary>
    /// Looks up the two chosen stories and writes them into the Text. It depends on Awake having
    /// already set storyPool, storyPool2 and myText.
    /// </summary>
    void Start()
    {
        switch (storyPool)
        {
            // Unreachable with the current Random.Range bounds. If it were reached, headLine and
            // story would stay null, and C# string concatenation treats null as empty, so only the
            // separators would show.
            default:
                break;
            case 0:
                // The <b> and <size=16> tags are Unity rich-text markup. They show as bold
                // 16-point text only when the Text component has Rich Text enabled; otherwise the
                // tags appear literally.
                headLine = "<b><size=16>SHERLOCK HOLMES DISCOVERS YETIS ARE MISUNDERSTOOD</size></b>";
                // Each body ends with "\n" and an italic page reference, so every story closes on
                // its own line.
                story = "While investigating a mystery in the Alpines this week, the infamous Sherlock Holmes discovered something he wasn't expecting. Something soft, warm, fuzzy, and with blood soaked fangs. That's right, it's Yetis. And as Sherlock found- they may be scary, but they have a heart of gold.  \n <i>Continued on Page 13.</i>";
                break;
            case 1:
                headLine = "<b><size=16>GET MORE GOLD WITH ONE WEIRD TRICK</size></b>";
                story = "Adventurers around the globe have discovered this one, weird, EASY trick to getting more gold in their adventures. Archeologists HATE them. Find out in this exclusive piece. \n <i>Continued on Page 7.</i>";
                break;
            case 2:
                headLine = "<b><size=16>HEAD EDITOR OF VG FIRED</size></b>";
                story = "John Maystaff, longtime head editor of the Voyager's Gazette, was fired this week after confronting the CEO on VG's strict pro-ghost policies, in what turned into the political scandal of the century. \n <i>Continued on Page 10.</i>";
                break;
            case 3:
                headLine = "<b><size=16>WHAT'S A LEAGUE ANYWAY?</size></b>";
                story = "Counter to the beliefs held by most, a League is NOT in fact, a unit of measurement for DEPTH. It is instead used for nautical horizontal DISTANCE. Learn more for your next deep-sea expedition in this week's science piece. \n <i>Continued on Page 8.</i>";
                break;
            case 4:
                headLine = "<b><size=16>SAFARI HATS ARE OUT, TOP HATS ARE IN!</size></b>";
                story = "Safari hats have long been a staple for Adventurers, famously worn by Allan Quatermain. But these days the iconic adventure look is being usurped by a simpler, more elegant hat. Learn more in this week's pop culture investigation. \n <i>Continued on Page 9.</i>";
                break;
            case 5:
                headLine = "<b><size=16>SWAMP CREATURE DISCOVERED TO BE ORDINARY FROG</size></b>";
                story = "In a surprising turn of events, the notorious Swamp Creature terrorizing the locals of a Louisana town turned out to be none other than an ordinary, run-of-the mill giant frog. 'It's an embarrasing mistake, really.' Mayor Hampkin tells us in this exclusive interview. \n <i>Continued on Page 3.</i>";
                break;
            case 6:
                headLine = "<b><size=16>EXPERTS SAY: ENGINES ATTRACT SEA MONSTERS!</size></b>";
                story = "Adventurers! Did you know undersea creatures are attracted to the sound of your engines? Turn those engines off, and attract fewer tentacled monstrosities! Find out more in this week's Expert column. \n <i>Continued on Page 12.</i>"; 
                break;
            case 7:
                headLine = "<b><size=16>EXPERTS SAY: MIND YOUR SHIELDS!</size></b>";
                story = "Ever wonder why your shields don't work when a creature is latched to your submarine? In this week's Expert column, find out how shields get shorted out, and why you should turn them off before getting hop-ons. \n <i>Continued on Page 12.</i>";
                break;
            case 8:
                headLine = "<b><size=16>EXPERTS SAY: AMP THAT ROTATION!</size></b>";
                story = "Did you know that submarine weapon power not only controls torpedo slots, but also speeds up the rotation of your cannon? Next time you're caught between a rock and a hard place, this piece of info could very well save your crew's life! Find out more in this week's Expert column. \n <i>Continued on Page 12.</i>";
                break;
            case 9:
                headLine = "<b><size=16>GIANT BEES GIVEN NEW HOME</size></b>";
                story = "This story appears to have no content due to a mistake or lack of work ethic for one of our journalists. We apologize for this and ensure that the ones responsible will be sacked. \n <i>Continued on Page 10.</i>";
                break;
            case 10:
                headLine = "<b><size=16>CAPTAIN AHAB: 'WHITEY'S GOTTA PAY'</size></b>";
                story = "This story appears to have no content due to a mistake or lack of work ethic for one of our journalists. We apologize for this and ensure that the ones responsible will be sacked. \n <i>Continued on Page 11.</i>";
                break;
            case 11:
                headLine = "<b><size=16>NEW RECORD SET: AROUND THE WORLD IN 79.9 DAYS</size></b>";
                story = "This story appears to have no content due to a mistake or lack of work ethic for one of our journalists. We apologize for this and ensure that the ones responsible will be sacked. \n <i>Continued on Page 6.</i>";
                break;
            case 12:
                headLine = "<b><size=16>EXPERTS SAY: ZIPPED LIPS SINK SHIPS!</size></b>";
                story = "This story appears to have no content due to a mistake or lack of work ethic for one of our journalists. We apologize for this and ensure that the ones responsible will be sacked. \n <i>Continued on Page 5.</i>";
                break;
            case 13:
                headLine = "<b><size=16>COOKING WITH JOE: GIANT CRAB STEW</size></b>";
                story = "This story appears to have no content due to a mistake or lack of work ethic for one of our journalists. We apologize for this and ensure that the ones responsible will be sacked. \n <i>Continued on Page 4.</i>";
                break;
            case 14:
                headLine = "<b><size=16>WHERE IS THE NAUTILUS?</size></b>";
                story = "June 2, 1868. The day the infamous vessel disappeared, as detailed in Pierre Aronnax's amazing book about his experiences aboard the vessel. But what really happened? Let's speculate! \n <i>Continued on Page 5.</i>";
                break;
            case 15:
                headLine = "<b><size=16>PROFESSOR ARONNAX: DISCOVERY PIONEER</size></b>";
                story = "An extensive look behind the man responsible for releasing a mad genius's discoveries for the world's benefit. Undersea exploration, electric advancements, and more lie in one man's brave hands. \n <i>Continued on Page 3.</i>";  
                break;
            case 16:
                headLine = "<b><size=16>GOGGLES: SAFETY FIRST</size></b>";
                story = "Goggles, why do we need them? Adventuring Experts discuss this week the merits of our favorite eye-protection equipment, and why they are a vital component in any serious adventurer's toolset.  \n <i>Continued on Page 8.</i>";
                break;
            case 17:
                headLine = "<b><size=16>EXPERTS SAY: LOOK AHEAD WITH RADAR!</size></b>";
                story = "All periscopes come equipped with a built in radar now, so you can plan your paths ahead, and see incoming danger before it hits! Learn more in this week's Expert Column. \n <i>Continued on Page 10.</i>";
                break;
        }
        // Second, independent draw: any of the 18 first stories can pair with any of the 6 second
        // ones, which gives 108 possible pages.
        switch (storyPool2)
        {
            // Unreachable for the same reason as the first default; headLine2 and story2 would
            // stay null.
            default:
                break;
            case 0:
                headLine2 = "<b><size=16>PANDAS - SMARTER THAN KOALAS?</size></b>";
                story2 = "Are they? We're not really sure. But this week, we're going to speculate the hell out of this particular question. What we do know, is neither one is a bear. Let's start there. \n <i>Continued on Page 2.</i>";
                break;
            case 1:
                headLine2 = "<b><size=16>NEFARIOUS GOAT-MAN STEALS PRECIOUS JEWELS</size></b>";
                story2 = "The Nefarious Goat-Man is at it again; this time organizing a heist for the ages, as he successfully managed to steal a load of precious jewels from The Quatermain Museum last weekend. \n <i>Continued on Page 2.</i>";
                break;
            case 2:
                headLine2 = "<b><size=16>TIME TRAVELLER RETURNS: 'OOPS.'</size></b>";
                story2 = "The Time Traveller yet again made a reappearance this week; with only one thing to say upon his return, wearing a guilty grin on his sweating face. 'Oops.' We suggest everyone check their birth certificates again. \n <i>Continued on Page 2.</i>";
                break;
            case 3:
                headLine2 = "<b><size=16>TIME TRAVELLER ATTENDS NEW OPERA- SPOILS IT FOR EVERYONE.</size></b>";
                story2 = "The Time Traveller reappeared once more this week in the middle of a performance of the new Opera that recently opened; and boy did he have some things to say about it. \n <i>Continued on Page 2.</i>";
                break;
            case 4:
                headLine2 = "<b><size=16>NEFARIOUS GOAT-MAN STEALS SCHOLARSHIP</size></b>";
                story2 = "The Nefarious Goat-Man continues his wave of crime activity this past week; as he recently swooped in to steal a very lucrative scholarship with his essay on crime. Local police are baffled and impressed. \n <i>Continued on Page 2.</i>";
                break;
            case 5:
                headLine2 = "<b><size=16>DR. MOREAU LOSES HORSE/CRAB HYBRID</size></b>";
                story2 = "Dr. Moreau's newest creation went missing last week, described as being an uncanny fusion of both Horse and Crab. Dr. Moreau is offering a cash prize for its return, and advises folks to try playing music to it if found to ensure its safe recovery. \n <i>Continued on Page 2.</i>";
                break;
        }
        // Puts the headline first, then a line break and two spaces that indent the body. For
        // storyPool 3 this gives the League headline, a new line, then a body starting "  Counter
        // to...".
        myText.text = headLine + "\n  " + story;
        // Appends a rule of underscores, a blank line, then the second story in the same headline,
        // newline and indent layout. The text is assigned only here in Start, so nothing in this
        // class rebuilds it later.
        myText.text = myText.text + " __________________\n \n" + headLine2 + "\n  " + story2;
}

    // Update is called once per frame
    void Update()
    {
        
    }
}
