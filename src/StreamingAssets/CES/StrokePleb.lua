-- StrokePleb: a plain customer. Likes original, colourful, worked-over pictures at a fair price.

local praise = { "Now that is art! I'll take it.", "I must have this one.", "Lovely strokes. Sold!" }
local dull = { "Hmm, not for me.", "My cat paints better.", "Is this even finished?" }
local pricey = { "Way too expensive!", "At that price? No thanks.", "Nice, but I'm not made of money." }

local function pick(lines)
    return lines[random.intrange(1, #lines + 1)]
end

function evaluatePainting(score)
    -- Quality 0..1 from the measures, with a little mood.
    local quality = 0.4 * score.originality + 0.3 * score.colorComplexity
        + 0.1 * score.brushLength + 0.1 * score.brushTime
        + 0.1 * math.min(score.brushStrokes, 20) / 20
        + random.range(-0.1, 0.1)
    if quality < 0.3 then
        return { buying = false, dialogue = pick(dull) }
    end

    -- Pays somewhat over the worth, the more so the better the picture.
    local limit = math.max(score.truePrice, 1) * (1 + quality * random.range(0.2, 0.6))
    if score.price > limit then
        return { buying = false, dialogue = pick(pricey) }
    end
    return { buying = true, dialogue = pick(praise) }
end
