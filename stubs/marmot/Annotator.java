// Stand-in for MarMoT's annotator (class marmot.morph.cmd.Annotator), which no registry serves.
// It tags a test file from the plain-text stand-in models in stubs/Main and writes the
// prediction file in MarMoT's truncated CoNLL-09 format (../shared/PIPELINE.md, format 2).
package marmot.morph.cmd;

import java.io.IOException;
import java.io.PrintWriter;
import java.nio.charset.StandardCharsets;
import java.nio.file.Files;
import java.nio.file.Paths;
import java.util.HashMap;
import java.util.LinkedHashMap;
import java.util.List;
import java.util.Locale;
import java.util.Map;
import java.util.regex.Matcher;
import java.util.regex.Pattern;

public class Annotator {

    /** A stand-in model: lines key TAB value, lines starting with '#' skipped. */
    static class Model {
        final Map<String, String> entries = new HashMap<>();
        String mostFrequentValue;

        Model(String fileName) throws IOException {
            Map<String, Integer> counts = new LinkedHashMap<>();
            for (String line : Files.readAllLines(Paths.get(fileName), StandardCharsets.UTF_8)) {
                String[] columns = line.split("\t");
                if (line.startsWith("#") || columns.length < 2) {
                    continue;
                }
                entries.put(columns[0], columns[1]);
                counts.merge(columns[1], 1, Integer::sum);
            }
            int best = 0;
            for (Map.Entry<String, Integer> count : counts.entrySet()) {
                if (count.getValue() > best) {
                    best = count.getValue();
                    mostFrequentValue = count.getKey();
                }
            }
        }

        /** Looks the key up as written, then lower-cased; else gives the fallback. */
        String get(String key, String fallback) {
            String value = entries.get(key);
            if (value == null) {
                value = entries.get(key.toLowerCase(Locale.ROOT));
            }
            return value != null ? value : fallback;
        }
    }

    public static void main(String[] args) throws IOException {
        Map<String, String> options = new HashMap<>();
        for (int i = 0; i + 1 < args.length; i += 2) {
            options.put(args[i], args[i + 1]);
        }
        Model tagger = new Model(options.get("-model-file"));
        Model lemmatizer = options.containsKey("-lemmatizer-file") ? new Model(options.get("-lemmatizer-file")) : null;

        // key=value parts first; the path is all that follows the last of them.
        Matcher testFile = Pattern.compile("^((?:[\\w-]+=\\d+,)*)(.*)$", Pattern.DOTALL).matcher(options.get("-test-file"));
        testFile.matches();
        int formIndex = 0;
        int featureIndex = -1;
        for (String part : testFile.group(1).split(",")) {
            String[] keyValue = part.split("=");
            if (keyValue[0].equals("form-index")) {
                formIndex = Integer.parseInt(keyValue[1]);
            } else if (keyValue[0].equals("token-feature-index")) {
                featureIndex = Integer.parseInt(keyValue[1]);
            }
        }

        List<String> lines = Files.readAllLines(Paths.get(testFile.group(2)), StandardCharsets.UTF_8);
        try (PrintWriter pred = new PrintWriter(Files.newBufferedWriter(Paths.get(options.get("-pred-file")), StandardCharsets.UTF_8))) {
            int id = 0;
            for (String line : lines) {
                line = line.replace("\uFEFF", "");
                if (line.trim().isEmpty()) {
                    if (id > 0) {
                        pred.print("\n");
                    }
                    id = 0;
                    continue;
                }
                String[] columns = line.split("\t");
                String form = columns[formIndex];
                String tag;
                if (featureIndex >= 0) {
                    StringBuilder tags = new StringBuilder();
                    for (String morpheme : columns[featureIndex].split("#")) {
                        tags.append(tags.length() > 0 ? "-" : "").append(tagger.get(morpheme, tagger.mostFrequentValue));
                    }
                    tag = tags.toString();
                } else {
                    tag = tagger.get(form, tagger.mostFrequentValue);
                }
                String lemma = lemmatizer == null ? "_" : lemmatizer.get(form, form.toLowerCase(Locale.ROOT));
                pred.print(++id + "\t" + form + "\t_\t" + lemma + "\t_\t" + tag + "\t_\t_\n");
            }
            if (id > 0) {
                pred.print("\n");
            }
        }
    }
}
